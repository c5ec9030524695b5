/*
 * Gathers the criteria for the pack alert history report: date and time bounds, pack codes and
 * description, the message text, and lists of sites, operators, specialities and trigger areas.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackAlertHistoryFilterDTO : ReportFilterTransferObject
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
        public string Message { get; set; }
        /// <summary>
        /// Description and Message each have their own ReportFilterTypeEnum, so the two text
        /// matches can use different modes.
        /// </summary>
        public ReportFilterTypeEnum MessageFilterType { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<ScannedAreaEnum> TriggerPointEnums { get; set; }
    }
}
