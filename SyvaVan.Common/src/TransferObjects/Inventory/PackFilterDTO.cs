/*
 * Sealed, serializable set of search criteria for packs that a caller fills in and passes on; its
 * only logic forces paging on. Single values, nullable flags, lists of ids or enum values and
 * numeric ranges sit side by side. Each range is a From value, often a To value, and a
 * ReportNumericFilterTypeEnum that goes with them. No list is created here, so every List property
 * is null until a caller assigns one, and readers must check for null before enumerating.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [Serializable]
    public sealed class PackFilterDTO : FilterTransferObject, IPackItemTypeDependent
    {
        /// <summary>
        /// The override ignores any base setting and returns true on every read, so paging can't be
        /// switched off through this type.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        /// <summary>
        /// Ids are nullable Guids, so each can be left unset as null.
        /// </summary>
        public Guid? Id { get; set; }
        public Guid? PackItemTypeId { get; set; }
        public Guid? InstrumentPackItemTypeId { get; set; }
        public Guid? LimitedUsePackItemTypeId { get; set; }
        public Guid? ImplantPackItemTypeId { get; set; }
        public Guid? PackSpecialityId { get; set; }
        public Guid? PackGroupId { get; set; }
        public Guid? DefaultTransferPointId { get; set; }
        public Guid? InstrumentPackItemSizeId { get; set; }
        public Guid? LimitedUsePackItemSizeId { get; set; }
        public Guid? ImplantPackItemSizeId { get; set; }
        public Guid? ManufacturerId { get; set; }
        public Guid? PackModelId { get; set; }
        public Guid? PackCategoryId { get; set; }
        public Guid? TheatreItemGroupId { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string QualityControl { get; set; }
        public string SerialNo { get; set; }
        public string QuickFind { get; set; }
        /// <summary>
        /// Nullable bools such as this one hold three states (null, true and false), while plain
        /// bools like IncludeInactive below stay false until set.
        /// </summary>
        public bool? QuickFindCheckForLotNumber { get; set; }
        public string PackPositionDescription { get; set; }
        public bool? IsTrackable { get; set; }
        public bool IncludeInactive { get; set; }
        public bool? IsLocked { get; set; }
        public bool? HasAlert { get; set; }
        public bool? HasImage { get; set; }
        public bool? HasDocument { get; set; }
        public bool? HasVideo { get; set; }
        public bool? HasSLA { get; set; }
        public bool? IsTemplate { get; set; }
        public int? ExpiresInMonths { get; set; }
        /// <summary>
        /// Status and area lists come in include and exclude pairs; both members of a pair can be
        /// set at once, and this type does not check them against each other.
        /// </summary>
        public List<TrackedEntityStatusEnum> PackStatusToInclude { get; set; }
        public List<TrackedEntityStatusEnum> PackStatusToExclude { get; set; }
        public List<TrackedStatusAreaEnum> PackAreasToInclude { get; set; }
        public List<TrackedStatusAreaEnum> PackAreasToExclude { get; set; }

        /// <summary>
        /// Weight uses a From, a filter type and a To, while LastScanDate just below has one date
        /// with its filter type and no second bound.
        /// </summary>
        public decimal? WeightFrom { get; set; }
        public ReportNumericFilterTypeEnum WeightFilterType { get; set; }
        public decimal? WeightTo { get; set; }
        public DateTime? LastScanDate { get; set; }
        public ReportNumericFilterTypeEnum LastScanDateFilterType { get; set; }
        public int? QtyOfInstrumentsFrom { get; set; }
        public int? QtyOfInstrumentsTo { get; set; }
        public ReportNumericFilterTypeEnum QtyOfInstrumentsFilterType { get; set; }
        public int? QtyOfMissingFrom { get; set; }
        public int? QtyOfMissingTo { get; set; }
        public ReportNumericFilterTypeEnum QtyOfMissingFilterType { get; set; }

        /// <summary>
        /// The four cost and standard value ranges repeat the filter type, From and To pattern with
        /// float bounds, while PurchasePriceFrom and PurchasePriceTo further down use decimal.
        /// </summary>
        public ReportNumericFilterTypeEnum PackCostFilterType { get; set; }
        public float? PackCostFrom { get; set; }
        public float? PackCostTo { get; set; }

        public ReportNumericFilterTypeEnum PackSMVFilterType { get; set; }
        public float? PackSMVFrom { get; set; }
        public float? PackSMVTo { get; set; }

        public ReportNumericFilterTypeEnum StockCostFilterType { get; set; }
        public float? StockCostFrom { get; set; }
        public float? StockCostTo { get; set; }

        public ReportNumericFilterTypeEnum StockSMVFilterType { get; set; }
        public float? StockSMVFrom { get; set; }
        public float? StockSMVTo { get; set; }

        /// <summary>
        /// Spelled as it stands; renaming it changes the serialized member name seen by whatever
        /// produces or reads this filter.
        /// </summary>
        public bool SearchEitherOwnerOrProccessingSite { get; set; }
        public bool? IsLoanedOut { get; set; }
        public CostAdjustmentTypeEnum? costAdjustmentType { get; set; }

        /// <summary>
        /// The three exact-match flags, one each for UniqueCode, UserCode and GIAI, are plain bools
        /// and default to false when not set.
        /// </summary>
        public bool UniqueCodeIsExactMatch { get; set; }
        public bool UserCodeIsExactMatch { get; set; }
        public bool GIAICodeIsExactMatch { get; set; }

        public bool? HasActiveNonConformance { get; set; }
        public bool? HasActiveConcession { get; set; }
        public DateTime? ConcessionExpiryDate { get; set; }

        public ReportNumericFilterTypeEnum ConcessionExpiryDateFilterType { get; set; }

        public DateTime? LatestScanDate { get; set; }

        public List<Guid> PackSectionGroups { get; set; }

        /// <summary>
        /// This flag and IsScopeOnly are plain bools, so a filter built without touching them
        /// leaves both off.
        /// </summary>
        public bool GetArchivedPacksOnly { get; set; }
        
        public string UniqueCode { get; set; }

        /// <summary>
        /// A single nullable priority, kept separate from the PackPriorities list further down.
        /// </summary>
        public PackPriorityEnum? PackPriorityToExclude { get; set; }

        public bool IsScopeOnly { get; set; }

        /// <summary>
        /// Multi-select criteria are lists of Guids; null and an empty list are distinct values,
        /// and this type treats neither specially.
        /// </summary>
        public List<Guid> CurrentLocationIds { get; set; }
        public List<Guid> DefaultTransferPointIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> BudgetHolderIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> TheatreStockGroupIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> CategoryIds { get; set; }

        public bool IsOffsitePositionDescription { get; set; }
        public List<string> PositionDescriptions { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> RatingIds { get; set; }
        public List<Guid> SterileMethodIds { get; set; }
        public List<Guid> SupplierIds { get; set; }
        public List<LoanTypeEnum> LoanPackTypes { get; set; }
        public List<Guid> ManualWashMethodIds { get; set; }
        public List<Guid> UltrasonicWashMethodIds { get; set; }
        public List<Guid> MachineWashMethodIds { get; set; }
        public List<Guid> SkillLevelIds { get; set; }
        public List<Guid> CombinedPackItemTypeIds { get; set; }
        public List<PackPriorityEnum> PackPriorities { get; set; }
        public bool? GIAICodeMustExist { get; set; }
        public List<Guid> PackDetailIds { get; set; }
        public bool? HasAnyItemWithGIAI { get; set; }
        public bool? ExcludeNvalneNixable { get; set; }
        public bool? SearchAllSites { get; set; }
        public Guid? TransferPointId { get; set; }

        /// <summary>
        /// Purchase date has one value with its filter type, while purchase price has both bounds,
        /// in decimal to match PurchasePrice on the pack DTO.
        /// </summary>
        public ReportNumericFilterTypeEnum PurchaseDateFilterType { get; set; }
        public DateTime? PurchaseDate { get; set; }

        public ReportNumericFilterTypeEnum PurchasePriceFilterType { get; set; }
        public decimal? PurchasePriceFrom { get; set; }
        public decimal? PurchasePriceTo { get; set; }
        /// <summary>
        /// Pack ids named for exclusion; like the other lists, it is null unless assigned.
        /// </summary>
        public List<Guid> ExcludedPackIds { get; set; }
    }
}
