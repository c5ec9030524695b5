/*
 * Criteria for the wash area content report: date and time ranges, pack codes, lot, trackable
 * flag, description and note text with match types, statuses, load flag, cycle number, and id
 * lists for transfer points, specialities, item types, washers, return points, sites and
 * operators.
 */
#region

using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaContentFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// The tick values are held beside TimeFrom and TimeTo, with nothing here tying each pair
        /// together.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        public bool? IsTrackable { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public bool? IsLoad { get; set; }
        public int? CycleNumber { get; set; }
        public string NoteText { get; set; }
        public ReportFilterTypeEnum NoteFilterType { get; set; }
        /// <summary>
        /// These lists start null, not empty, until a caller assigns them.
        /// </summary>
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> WasherIds { get; set; }
        public List<Guid> TransferPointReturnIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
    }
}
