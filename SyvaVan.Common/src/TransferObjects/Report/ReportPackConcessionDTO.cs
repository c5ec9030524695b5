/*
 * Extends the pack detail report row with concession data: the process, the site location, active
 * and lock-on-expiry flags, an optional expiry date and a comment.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackConcessionDTO : ReportPackDetailDTO
    {
        #region Properties       
        public string ProcessDesc { get; set; }
        public string SiteLocationName { get; set; }
        public bool IsActive { get; set; }
        public bool LockOnConcessionExpiryDate { get; set; }
        public DateTime? ConcessionExpiryDate { get; set; }
        public string Comment { get; set; }
        #endregion
    }
}
