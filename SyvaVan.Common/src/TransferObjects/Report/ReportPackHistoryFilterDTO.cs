/*
 * Criteria for the pack history report: date and time ranges, code and description text with their
 * match types, statuses, machine, trolley and cycle criteria, and id lists for transfer points,
 * specialities, item types, sites, operators, sizes and loan types.
 */
#region

using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackHistoryFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// The tick values sit beside TimeFrom and TimeTo; nothing in this class keeps each pair in
        /// step.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        /// <summary>
        /// Two independent bools; nothing here stops both being true or both being false.
        /// </summary>
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public ReportFilterTypeEnum CodeFilterType { get; set; }
        public int? LotNumber { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public bool? IsTrackable { get; set; }
        public TrackedEntityTypeEnum? MachineType { get; set; }
        public string MachineCode { get; set; }
        public int? CycleNumber { get; set; }
        public TrackedEntityTypeEnum? MachineTrolleyType { get; set; }
        public Guid? TransferPointId { get; set; }
        /// <summary>
        /// None of the lists has an initializer, so each is null unless a caller sets it; readers
        /// must handle null as well as empty.
        /// </summary>
        public List<Guid> MachineIds { get; set; }
        public List<Guid> MachineTrolleyIds { get; set; }
        public List<Guid> DespatchTrolleyIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<string> ProcessDescriptions { get; set; }
        public List<Guid> ItemSizeIds { get; set; }
        public List<LoanTypeEnum> LoanPackTypes { get; set; }
        public List<Guid> DefaultTransferPointIds { get; set; }
        public bool UseOriginalRequest { get; set; }
    }
}
