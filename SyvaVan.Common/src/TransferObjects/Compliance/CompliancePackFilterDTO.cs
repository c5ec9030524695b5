/*
 * Query criteria for compliance pack lists. It offers optional filters on ids, codes, description,
 * pause state, priority, date ranges and statuses, plus ordering flags.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class CompliancePackFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Overrides the base so that paging is always required for this filter.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<string> PositionDescriptions { get; set; }
        public List<Guid> PackItemTypeIds { get; set; }
        public Guid? SiteLocationId { get; set; }
        public string UniqueCode { get; set; }
        public string GIAI { get; set; }
        public string UserCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Sets how the Description text is matched.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        /// <summary>
        /// Nullable, so leaving it unset applies no pause filter.
        /// </summary>
        public bool? IsPaused { get; set; }
        public List<PackPriorityEnum> PriorityList { get; set; }
        public bool IncludeHiddenTransferPointPacks { get; set; }
        /// <summary>
        /// This pair and the next bound the breach date and the last scan date; either end may be
        /// left null.
        /// </summary>
        public DateTime? BreachDateFrom { get; set; }
        public DateTime? BreachDateTo { get; set; }
        public DateTime? LastScannedDateFrom { get; set; }
        public DateTime? LastScannedDateTo { get; set; }
        public bool OrderDisplayWithPriorityFirst { get; set; }
        public bool OrderDisplayWithLockedFirst { get; set; }
        public DateTime? DisplayBreachTime { get; set; }
        public List<TrackedEntityStatusEnum> StatusToInclude { get; set; }
        /// <summary>
        /// Despatch statuses to exclude are kept apart from StatusToInclude, so both can apply at
        /// once.
        /// </summary>
        public List<TrackedEntityStatusEnum> DespatchStatusToExclude { get; set; }
    }
}
