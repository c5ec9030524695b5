/*
 * Criteria for the pack priority report: date and time bounds with two time-to-date flags, pack
 * codes, description and comment text each with its own ReportFilterTypeEnum match type, an
 * optional priority type, and id lists for transfer points, budget holders, levels, specialities,
 * item types, sites and operators.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackPriorityFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        public Nullable<DateTime> DateFrom { get; set; }
        public Nullable<DateTime> DateTo { get; set; }

        public Nullable<TimeSpan> TimeFrom { get; set; }
        public Nullable<TimeSpan> TimeTo { get; set; }

        public Nullable<long> TimeFromTicks { get; set; }
        public Nullable<long> TimeToTicks { get; set; }
        /// <summary>
        /// Independent bools, as in ReportDespatchProductionSummaryFilterDTO, with no check tying
        /// them together.
        /// </summary>
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }

        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public ReportFilterTypeEnum CommentFilterType { get; set; }
        /// <summary>
        /// Nullable, so null is distinct from every PackPriorityEnum value.
        /// </summary>
        public Nullable<PackPriorityEnum> PriorityType { get; set; }

        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> BudgetHolderIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }

        #endregion Properties
    }
}
