/*
 * Gives one pack version change for a report: the pack's codes and description, the version number
 * and date, who requested and implemented the change, the change operator and reason, and the
 * stock item changes.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackVersionHistoryDTO : TransferObject
    {
        #region Properties
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public int VersionNumber { get; set; }
        public string ChangeRequestedBy { get; set; }
        public string ChangeImplementedBy { get; set; }
        public string ChangeReason { get; set; }
        public string ChangeOperator { get; set; }
        public List<ReportPackVersionHistoryStockDTO> ItemChanges { get; set; }
        #endregion
    }
}
