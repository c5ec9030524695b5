/*
 * Gives one machine cycle as a report row: the machine, the cycle number, whether it is an extra
 * process, the load and unload operators and times, and the cycle's detail entries.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a DTO that contains machine cycle information (content) for report.
    /// </summary>
    public class ReportMachineCycleContentDTO : TransferObject
    {
        #region Properties        
        public string MachineName { get; set; }
        public long CycleNumber { get; set; }
        public bool IsExtraProcess { get; set; }
        public string LoadOperatorName { get; set; }
        public DateTime? LoadDate { get; set; }
        public string UnloadOperatorName { get; set; }
        public DateTime UnloadDate { get; set; }
        /// <summary>
        /// ContentList is not created here, so it is null until assigned.
        /// </summary>
        public IList<ReportMachineCycleDetailDTO> ContentList { get; set; }
        #endregion
    }
}
