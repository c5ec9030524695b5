/*
 * Gathers the criteria for the despatch priority summary: date and time bounds, text and number
 * matches on a pack, nullable three-state flags, and Guid or enum lists for the many lookups a row
 * can be narrowed by.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchPrioritySummaryFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// Nothing here keeps the tick values in step with TimeFrom and TimeTo; whoever fills the
        /// filter must set each one its reader uses.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        /// <summary>
        /// The two time flags are separate booleans, so nothing stops both being true or both false
        /// at once.
        /// </summary>
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        public bool? IsTrackable { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public bool? IsCredit { get; set; }
        public string InvoiceRef { get; set; }
        /// <summary>
        /// InvoiceRef and InvoiceRefPadded are independent strings; neither is derived from the
        /// other here.
        /// </summary>
        public string InvoiceRefPadded { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> BudgetHolderIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> PackCategoryIds { get; set; }
        /// <summary>
        /// Pack priority and despatch priority use the same enum type but are held in two separate
        /// lists.
        /// </summary>
        public List<PackPriorityEnum> PackPriorityEnums { get; set; }
        public List<PackPriorityEnum> DespatchPriorityEnums { get; set; }
    }
}
