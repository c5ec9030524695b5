/*
 * Filter criteria for the locked pack report: date and time bounds, text matches on pack codes and
 * description, and lists of owner sites, processing sites, operators, transfer points and lock
 * reasons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "Locked Pack" report.
    /// </summary>
    public sealed class ReportPackLockFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// Tick forms of TimeFrom and TimeTo; nothing here keeps them in step.
        /// </summary>
        public Int64? TimeFromTicks { get; set; }
        public Int64? TimeToTicks { get; set; }
        public String UniqueCode { get; set; }                 //filter text
        public String UserCode { get; set; }                   //filter text
        public String GIAI { get; set; }                       //filter text
        public String Description { get; set; }                //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> LockReasonIds { get; set; }
        /// <summary>
        /// Plain bool, so false is sent whenever the caller leaves it unset.
        /// </summary>
        public bool LockedItemsOnly { get; set; }

        /// <summary>
        /// No list is created here, so each id list is null until it is set.
        /// </summary>
        public ReportPackLockFilterDTO() : base() { }
    }
}
