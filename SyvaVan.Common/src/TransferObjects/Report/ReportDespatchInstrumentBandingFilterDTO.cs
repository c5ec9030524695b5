/*
 * Filter criteria for the despatch instrument banding report. Date and time bounds, text matches
 * on pack codes and description, lot number, a trackable flag and lists of ids narrow the rows.
 * BandBy, SummaryGroup and ShowDetails shape how the results are grouped and shown.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchInstrumentBandingFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// Tick forms of TimeFrom and TimeTo, held apart from the TimeSpan values; nothing in this
        /// class keeps the two forms in step.
        /// </summary>
        public Int64? TimeFromTicks { get; set; }
        public Int64? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public String UniqueCode { get; set; }                 //filter text
        public String UserCode { get; set; }                   //filter text
        public String GIAI { get; set; }                       //filter text
        public Int32? LotNumber { get; set; }
        public Boolean? IsTrackable { get; set; }
        public Int32 BandBy { get; set; }
        public String Description { get; set; }                //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public String InvoiceRef { get; set; }
        public String InvoiceRefPadded { get; set; }
        /// <summary>
        /// The constructor creates none of these id lists, so each one is null until the caller
        /// sets it.
        /// </summary>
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
        public ReportFilterLookupsEnum SummaryGroup { get; set; }
        public bool ShowDetails { get; set; }

        /// <summary>
        /// Not nullable, unlike the id lists, so it always carries some value.
        /// </summary>
        public Guid RequestingSiteId { get; set; }

        public ReportDespatchInstrumentBandingFilterDTO() : base() { }
    }
}
