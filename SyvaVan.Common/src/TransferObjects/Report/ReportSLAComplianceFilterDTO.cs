/*
 * Holds the criteria for the SLA compliance report: start and end date ranges with time-of-day
 * windows, pack text fields, a duration range with a comparison type, a compliance filter, a flag
 * for cancelled records, and lists of ids, priorities and trigger points. It uses the same date,
 * time and duration layout as the pack duration filter, with each value in several independent
 * forms.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportSLAComplianceFilterDTO : ReportFilterTransferObject
    {
        public DateTime? StartDateFrom { get; set; }
        public DateTime? StartDateTo { get; set; }

        public TimeSpan? StartTimeFrom { get; set; }
        public TimeSpan? StartTimeTo { get; set; }

        /// <summary>
        /// Tick counts parallel the TimeSpan fields above, and the class does not convert between
        /// the two forms; 00:15 is 9,000,000,000 ticks.
        /// </summary>
        public long? StartTimeFromTicks { get; set; }
        public long? StartTimeToTicks { get; set; }

        public DateTime? EndDateFrom { get; set; }
        public DateTime? EndDateTo { get; set; }


        public TimeSpan? EndTimeFrom { get; set; }
        public TimeSpan? EndTimeTo { get; set; }

        public long? EndTimeFromTicks { get; set; }
        public long? EndTimeToTicks { get; set; }
        

        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        /// <summary>
        /// Hours, minutes and a single double are separate inputs for each duration bound, and none
        /// is computed from the others here.
        /// </summary>
        public int? DurationFromHours { get; set; }
        public int? DurationFromMins { get; set; }
        public double? DurationFrom { get; set; }

        public int? DurationToHours { get; set; }
        public int? DurationToMins { get; set; }
        public double? DurationTo { get; set; }

        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }

        /// <summary>
        /// IsCompliant is nullable: true, false, or null to leave it unset.
        /// </summary>
        public bool? IsCompliant { get; set; }
        /// <summary>
        /// Unlike IsCompliant, this flag is a plain bool and so is false unless set.
        /// </summary>
        public bool IncludeCancelledRecords { get; set; }

        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> PackItemTypeIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<PackPriorityEnum> PriorityList { get; set; }
        public List<SLATriggerPointEnum> StartPoints { get; set; }
        public List<SLATriggerPointEnum> EndPoints { get; set; }
    }
}
