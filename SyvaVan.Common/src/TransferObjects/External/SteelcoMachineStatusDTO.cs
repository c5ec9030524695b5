/*
 * Holds a cycle record for a machine: names, codes, cycle numbers, operator, failure reason and
 * times. Two views are derived from the integer CycleStatus.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.External
{
    public class SteelcoMachineStatusDTO : TransferObject
    {
        #region [+Properties: Misc]

        public string MachineName { get; set; }

        public string WorkOrderCode { get; set; }

        public Int32 CycleStatus { get; set; }

        public Int32 CycleNo { get; set; }

        public string Operator { get; set; }

        public string FailureReason { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public Int32 MachineCycleRef { get; set; }

        public Guid MachineId { get; set; }

        /// <summary>
        /// True for any positive CycleStatus, so the default 0 or a negative value reads as no
        /// data.
        /// </summary>
        public bool DataFoundOnSteelcoDatabase
        {
            get { return CycleStatus > 0; }
        }

        /// <summary>
        /// A plain cast, so any integer converts, even one with no named member.
        /// </summary>
        public SteelcoMachineResultEnum ResultEnum
        {
            get { return (SteelcoMachineResultEnum) CycleStatus; }
        }
        #endregion
    }
}
