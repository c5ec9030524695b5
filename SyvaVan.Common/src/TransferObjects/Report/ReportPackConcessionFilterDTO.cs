/*
 * Holds the pack concession report criteria: a date range with time bounds, pack codes, a
 * description match, active, process and lock flags, an expiry comparison, and site and operator
 * ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackConcessionFilterDTO : ReportFilterTransferObject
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
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public bool? IsActive { get; set; }
        public PackConcessionProcessEnum? Process { get; set; }
        public bool? IsLockOnExpiry { get; set; }
        /// <summary>
        /// The expiry filter is a single date paired with a numeric filter type, not a from-to pair
        /// like DateFrom and DateTo.
        /// </summary>
        public DateTime? ConcessionExpiryDate { get; set; }
        public ReportNumericFilterTypeEnum ConcessionExpiryFilterType { get; set; }

        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        #endregion
    }
}
