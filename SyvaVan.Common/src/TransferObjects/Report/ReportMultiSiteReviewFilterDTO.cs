/*
 * Holds the date range and processing site ids for the multi-site review report.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportMultiSiteReviewFilterDTO : ReportFilterTransferObject
    {
        #region Ctor
        /// <summary>
        /// ProcessingSiteIds starts as an empty list so callers can add ids at once. The setter
        /// still lets it be replaced, even with null.
        /// </summary>
        public ReportMultiSiteReviewFilterDTO()
        {
            ProcessingSiteIds = new List<Guid>();
        }
        #endregion

        #region Filters

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public IList<Guid> ProcessingSiteIds { get; set; }

        #endregion
    }
}
