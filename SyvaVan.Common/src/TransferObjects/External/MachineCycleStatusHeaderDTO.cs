/*
 * Summarises one machine cycle by its number, start time, result and status, with enum views of
 * the two text values.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.External
{
    public class MachineCycleStatusHeaderDTO : TransferObject
    {
        #region [+Properties: Misc]

        public Int64 CycleNo { get; set; }

        public DateTimeOffset StartTime { get; set; }

        public String Result { get; set; }

        public String Status { get; set; }

        /// <summary>
        /// Each read parses Status ignoring case, and throws when Status is null or matches no enum
        /// member.
        /// </summary>
        public IprMachineStatusEnum StatusEnum
        {
            get { return (IprMachineStatusEnum)Enum.Parse(typeof (IprMachineStatusEnum), this.Status, true); }
        }

        public IprMachineResultEnum ResultEnum
        {
            get { return (IprMachineResultEnum)Enum.Parse(typeof (IprMachineResultEnum), this.Result, true); }
        }
        
        #endregion
    }
}
