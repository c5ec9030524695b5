/*
 * Filter criteria for the despatch transfer report. Date and time bounds, text matches on pack
 * codes and description, a requestor match, and lists of sent and destination transfer points,
 * specialities, sites, operators, item types and statuses narrow the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "Despatch Transfer" report.
    /// </summary>
    public sealed class ReportDespatchTransferFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// Tick forms of TimeFrom and TimeTo; nothing here keeps the two forms in step.
        /// </summary>
        public Int64? TimeFromTicks { get; set; }
        public Int64? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public String UniqueCode { get; set; }                 //filter text
        public String UserCode { get; set; }                   //filter text
        public String GIAI { get; set; }                       //filter text
        public Int32? LotNumber { get; set; }
        public String Description { get; set; }                //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public String Requestor { get; set; }
        /// <summary>
        /// Paired with Requestor in the same way that DescriptionFilterType is paired with
        /// Description.
        /// </summary>
        public ReportFilterTypeEnum RequestorFilterType { get; set; }
        /// <summary>
        /// Plain bool, so it cannot be left unset: false is sent whenever the caller does not set
        /// it.
        /// </summary>
        public bool IsStillOffsite { get; set; }
        public List<Guid> SentTransferPointIds { get; set; }
        public List<Guid> DestTransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }

        /// <summary>
        /// No list is created here, so each list property stays null until the caller sets it.
        /// </summary>
        public ReportDespatchTransferFilterDTO() : base() { }
    }
}
