using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // DTO for getting List of Non Conformance Packs in Non Conformance Editing screen
    public sealed class NonConformancePackFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always true, so these results are always paged.
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }
        /// <summary>
        /// Sort direction by date, with the newest entries first when true.
        /// </summary>
        public bool SortNewestFirst { get; set; }

        /// <summary>
        /// Date range over when the record was raised; either end can be null to leave that side
        /// open.
        /// </summary>
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Says how Description is matched against stored descriptions.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        
        public Guid? Operator { get; set; }
        public string Comment { get; set; }
        public Guid? NonConformanceReasonId { get; set; }
        public string NonConformanceUniqueCode { get; set; }
        public DateTime? LastUpdatedFrom { get; set; }
        public DateTime? LastUpdatedTo { get; set; }
        public Guid? LastUpdateOperator { get; set; }
        /// <summary>
        /// Says whether signed-off records are included, excluded or returned on their own.
        /// </summary>
        public FilterExclusionTypeEnum SignedOffFilterType { get; set; }
        public FilterExclusionTypeEnum AdHocFilterType { get; set; }
        public Guid? RootCause { get; set; }
        public string QuickFind { get; set; }
        /// <summary>
        /// Null applies no trackability filter.
        /// </summary>
        public bool? ExcludeNvalneNixable { get; set; }
        public bool IsOffsiteModuleWithTransferPointSet { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }

        // The module or theatre that the operator is logged into (viewing the non conformances from).
        // This is used to determine and return only the non conformance packs that have reportables against the viewing location.
        public ModuleEnum? ViewingModule { get; set; }

        /// <summary>
        /// Each list narrows the results to the ids it holds.
        /// </summary>
        public List<Guid> ModuleIds { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> PatientImpactIds { get; set; }
        public List<Guid> AccountableOperatorIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> ActionStatusIds { get; set; }

        public List<Guid> NonConformanceReasonIds { get; set; }
    }
}
