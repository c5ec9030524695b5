/*
 * Returns an SLAProcessEnum status, two workstation flags and three optional dates.
 */
namespace SyvaVan.Common.Responses.Compliance
{
    using System;

    using SyvaVan.Common.Enums;

    public sealed class ComplianceStatusResponse : CustomResponse
    {
        public SLAProcessEnum ComplianceStatus { get; set; }

        /// <summary>
        /// Each date here may be null, while ComplianceStatus, as an enum, always holds a value.
        /// </summary>
        public Nullable<DateTime> ProcessDate { get; set; }

        public Nullable<DateTime> PendingDate { get; set; }

        public bool IsValidWorkstation { get; set; }

        public bool DisplayScreenOnly { get; set; }

        public Nullable<DateTime> ServerDate { get; set; }
    }
}
