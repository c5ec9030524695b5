/*
 * Gathers the criteria for the manual wash report: date and time bounds, pack codes, lot number
 * and description, comment text, statuses, a manual-wash flag, and lists of specialities, sites,
 * operators and item types.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaManualWashFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        /// <summary>
        /// IsTrackable and IsManualWash are nullable, so each has three states: null, true or
        /// false.
        /// </summary>
        public bool? IsTrackable { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string Comment { get; set; }
        public ReportFilterTypeEnum CommentFilterType { get; set; }
        /// <summary>
        /// StatusList, like each list here, is null unless a caller sets it.
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public bool? IsManualWash { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
    }
}
