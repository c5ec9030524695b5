/*
 * Filter criteria for the pack transfer activity report: date and time bounds, text matches on
 * pack codes and description, lot number, statuses, a trackable flag, and transfer point,
 * speciality and item type lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "Pack Transfer Activity" report.
    /// </summary>
    public sealed class ReportPackTransferActivityFilterDTO : ReportFilterTransferObject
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
        public Int32? LotNumber { get; set; }
        public String Description { get; set; }                //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        /// <summary>
        /// Nullable, a third state beside true and false.
        /// </summary>
        public Boolean? IsTrackable { get; set; }
        /// <summary>
        /// A single optional transfer point, held beside the TransferPointIds list; nothing here
        /// ties the two together.
        /// </summary>
        public Guid? TransferPointId { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }

        public ReportPackTransferActivityFilterDTO() : base() { }
    }
}
