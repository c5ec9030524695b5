/*
 * Criteria for the wash area returns report: date and time ranges with linked and independent time
 * flags, pack codes, lot, trackable flag, description with its match type, statuses, patient id,
 * and id lists for return points, specialities, item types, cost centres, sites and operators.
 */
#region

using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPackFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// The ticks sit beside the TimeSpan fields; nothing here keeps them matching.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        public bool? IsTrackable { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public string PatientId { get; set; }
        /// <summary>
        /// Each list starts null until a caller assigns it.
        /// </summary>
        public List<Guid> ReturnTransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
    }
}
