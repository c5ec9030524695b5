/*
 * Holds the criteria for the SLA report: separate date and time bounds for the start and the end
 * of the span, pack code and description matches, a duration range with a comparison type,
 * compliance and cancelled-record options, location and item type lists, and lists of priorities
 * and start and end trigger points. It stores values only; no field is derived from another.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportSLAProcessFilterDTO
    // ##############################################################
    public sealed class ReportSLAProcessFilterDTO : ReportFilterTransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        // Date Range  
        public DateTime? StartDateFrom
        {
            get;
            set;
        }
        public DateTime? StartDateTo
        {
            get;
            set;
        }
        public TimeSpan? StartTimeFrom
        {
            get;
            set;
        }
        public TimeSpan? StartTimeTo
        {
            get;
            set;
        }
        /// <summary>
        /// Stored apart from StartTimeFrom; for reference, 17:00 as a TimeSpan is 612,000,000,000
        /// ticks.
        /// </summary>
        public long? StartTimeFromTicks
        {
            get;
            set;
        }
        public long? StartTimeToTicks
        {
            get;
            set;
        }
        public DateTime? EndDateFrom
        {
            get;
            set;
        }
        public DateTime? EndDateTo
        {
            get;
            set;
        }
        public TimeSpan? EndTimeFrom
        {
            get;
            set;
        }
        public TimeSpan? EndTimeTo
        {
            get;
            set;
        }
        public long? EndTimeFromTicks
        {
            get;
            set;
        }
        public long? EndTimeToTicks
        {
            get;
            set;
        }

        // Pack Detail
        public string UniqueCode
        {
            get;
            set;
        }
        public string UserCode
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }

        public int? DurationFromHours
        {
            get;
            set;
        }
        public int? DurationFromMins
        {
            get;
            set;
        }
        /// <summary>
        /// Set separately from DurationFromHours and DurationFromMins; the class does not combine
        /// them, so entering 2 hours and 30 minutes there leaves DurationFrom as whatever was
        /// assigned.
        /// </summary>
        public Double? DurationFrom
        {
            get;
            set;
        }

        public int? DurationToHours
        {
            get;
            set;
        }
        public int? DurationToMins
        {
            get;
            set;
        }
        /// <summary>
        /// The same holds for the upper bound: DurationTo is not built from DurationToHours and
        /// DurationToMins.
        /// </summary>
        public Double? DurationTo
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable enum; unset means its zero value.
        /// </summary>
        public ReportNumericFilterTypeEnum DurationFilterType
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable bool with three states, while IncludeCancelledRecords below is a plain bool
        /// defaulting to false.
        /// </summary>
        public bool? IsCompliant
        {
            get;
            set;
        }
        
        public bool IncludeCancelledRecords
        {
            get;
            set;
        }

        // Pack locations
        public List<Guid> TransferPointIds
        {
            // Null until assigned, like every list here, since the class has no constructor.
            get;
            set;
        }
        public List<Guid> SpecialityIds
        {
            get;
            set;
        }
        public List<Guid> PackItemTypeIds
        {
            get;
            set;
        }
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }

        // SLA options
        public List<PackPriorityEnum> PriorityList
        {
            get;
            set;
        }
        /// <summary>
        /// StartPoints and EndPoints use the same trigger-point enum as the report row's StartPoint
        /// and EndPoint.
        /// </summary>
        public List<SLATriggerPointEnum> StartPoints
        {
            get;
            set;
        }
        public List<SLATriggerPointEnum> EndPoints
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
