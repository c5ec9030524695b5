/*
 * Holds the search criteria for a paged list of loan kits. Each date criterion pairs a nullable
 * date with a ReportNumericFilterTypeEnum comparison type. The list-valued criteria hold the Ids
 * to match.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public sealed class LoanKitFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Overrides the base flag so it always returns true, so any consumer that checks
        /// IsPagingRequired treats loan kit searches as paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        public bool IncludeInactive { get; set; }
        public Guid SiteLocationId { get; set; }
        public string QuickFind { get; set; }
        public string UniqueCode { get; set; }
        /// <summary>
        /// Comparison type for CreatedDate. The Order, Required, Theatre and Return date fields
        /// below are paired the same way.
        /// </summary>
        public ReportNumericFilterTypeEnum CreatedDateFilterType { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Description { get; set; }
        public string PatientReference { get; set; }
        /// <summary>
        /// The class has no constructor, so this and the other list criteria are null until the
        /// caller sets them.
        /// </summary>
        public List<Guid> ReasonForLoanLookupIds { get; set; }
        public ReportNumericFilterTypeEnum OrderDateFilterType { get; set; }
        public DateTime? OrderDate { get; set; }
        public ReportNumericFilterTypeEnum RequiredDateFilterType { get; set; }
        public DateTime? RequiredDate { get; set; }
        public string ExternalReference { get; set; }
        public ReportNumericFilterTypeEnum TheatreDateFilterType { get; set; }
        public DateTime? TheatreDate { get; set; }
        public string PONumber { get; set; }
        public ReportNumericFilterTypeEnum ReturnDateFilterType { get; set; }
        public DateTime? ReturnDate { get; set; }
        public Guid? TransferPointId { get; set; }
        /// <summary>
        /// Nullable, so the status criterion can be left unset.
        /// </summary>
        public LoanKitStatusEnum? LoanKitStatus { get; set; }
        public List<Guid> SupplierIds { get; set; }
        public List<Guid> OrderedByOperatorIds { get; set; }
        public bool OverdueOnly { get; set; }
        public List<Guid> ProcedureIds { get; set; }
        public List<Guid> ConsultantIds { get; set; }
    }
}
