/*
 * Holds the pack version history criteria: a date range with time bounds, pack codes or a pack id,
 * a stock comparison flag, and transfer point, owner site and operator ids.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackVersionHistoryFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        // unique code for pack
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        /// <summary>
        /// PackId is a public field, not a property, so reflection over properties does not list
        /// it.
        /// </summary>
        public Guid? PackId;
        public bool CompareStock { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        #endregion
    }
}
