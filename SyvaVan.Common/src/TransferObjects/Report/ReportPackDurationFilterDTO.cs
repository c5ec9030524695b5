/*
 * Holds the criteria for a pack duration report: start and end date ranges, each with a
 * time-of-day window, pack text fields, a lock flag, a duration range with its comparison type,
 * many id and enum lists, and two layout flags. Nothing here computes or validates values, so the
 * paired forms of the same input are set independently.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackDurationFilterDTO : ReportFilterTransferObject
    {
        public DateTime? StartDateFrom { get; set; }
        public DateTime? StartDateTo { get; set; }

        public TimeSpan? StartTimeFrom { get; set; }
        public TimeSpan? StartTimeTo { get; set; }

        /// <summary>
        /// The tick fields repeat the TimeSpan window above as long values and are not derived from
        /// it here; one hour is 36,000,000,000 ticks.
        /// </summary>
        public long? StartTimeFromTicks { get; set; }
        public long? StartTimeToTicks { get; set; }

        public DateTime? EndDateFrom { get; set; }
        public DateTime? EndDateTo { get; set; }

        public TimeSpan? EndTimeFrom { get; set; }
        public TimeSpan? EndTimeTo { get; set; }

        public long? EndTimeFromTicks { get; set; }
        public long? EndTimeToTicks { get; set; }
        
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public Boolean? WasLocked { get; set; }

        /// <summary>
        /// Each duration limit appears both as separate hours and minutes and as a single double,
        /// and nothing here links the three.
        /// </summary>
        public int? DurationFromHours { get; set; }
        public int? DurationFromMins { get; set; }
        public double? DurationFrom { get; set; }

        public int? DurationToHours { get; set; }
        public int? DurationToMins { get; set; }
        public double? DurationTo { get; set; }

        /// <summary>
        /// DurationFilterType is a non-nullable enum, so it always carries a value, which is the
        /// enum default when never set.
        /// </summary>
        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }

        public List<PackPriorityEnum> PriorityList { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> PackCategoryIds { get; set; }

        /// <summary>
        /// A second set of location lists, separate from the ones above, each prefixed with
        /// Despatch.
        /// </summary>
        public List<Guid> DespatchLocationIds { get; set; }
        public List<Guid> DespatchCostCentreIds { get; set; }
        public List<Guid> DespatchLevel1Ids { get; set; }
        public List<Guid> DespatchLevel2Ids { get; set; }

        /// <summary>
        /// The same two layout flags also appear on each result row.
        /// </summary>
        public bool GroupByTransferPoint { get; set; }
        public bool SeparatePagePerTransferPoint { get; set; }
    }
}
