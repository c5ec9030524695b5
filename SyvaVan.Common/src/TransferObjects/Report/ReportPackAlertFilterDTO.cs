/*
 * Holds the criteria for a pack alert report: creation and expiry date ranges, a time-of-day
 * window, pack text fields, tri-state active and recurring flags, and lists of selected ids and
 * trigger areas.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackAlertFilterDTO : ReportFilterTransferObject
    {
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        /// <summary>
        /// The time window is held twice, as TimeSpan and as raw tick counts, and the class does
        /// not keep the two in step. Whoever sets one must also set the other if both are read; for
        /// example, 08:30 is 306,000,000,000 ticks.
        /// </summary>
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public DateTime? ExpiryDateFrom { get; set; }
        public DateTime? ExpiryDateTo { get; set; }
        /// <summary>
        /// Nullable booleans give three states: true, false, or null for no value.
        /// </summary>
        public Boolean? IsActiveAlert { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public Boolean? IsRecurring { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<ScannedAreaEnum> TriggerPointEnums { get; set; }
    }
}
