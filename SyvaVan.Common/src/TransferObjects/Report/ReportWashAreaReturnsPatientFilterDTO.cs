/*
 * Gathers the criteria for the returns-by-patient report: date and time bounds, pack codes and
 * description, item and patient-reference statuses, the patient reference, and lists of return
 * transfer points, sites and operators.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPatientFilterDTO : ReportFilterTransferObject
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
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        /// <summary>
        /// Tracked item status and patient-reference status are filtered by two separate enum
        /// lists.
        /// </summary>
        public List<PatientRefStatusEnum> PatientRefStatusList { get; set; }
        public string PatientRef { get; set; }
        public List<Guid> ReturnTransferPointIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
    }
}
