using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a filter value for the machine cycle content.
    /// </summary>
    public class ReportMachineCycleContentFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        /// <summary>
        /// Filter for machine cycle content. A null MachineId or Cycle means that criterion is not
        /// applied. MachineType is a plain enum, so it always holds a value.
        /// </summary>
        public Guid? MachineId { get; set; }
        public int? Cycle { get; set; }
        public TrackedEntityTypeEnum MachineType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        #endregion
    }
}
