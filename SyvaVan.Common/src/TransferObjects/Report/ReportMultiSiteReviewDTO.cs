/*
 * Describes one multi-site review record for a report: its type, when and by whom the change was
 * made, the from and to site names, and a code and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportMultiSiteReviewDTO : TransferObject
    {
        #region Properties

        public string Type { get; set; }

        public DateTime CreationDate { get; set; }

        public string ChangedByName { get; set; }

        public string SiteFromName { get; set; }

        public string SiteToName { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
        #endregion
    }
}
