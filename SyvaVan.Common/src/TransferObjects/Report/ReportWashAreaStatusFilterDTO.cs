using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Filters for the Wash Area Status Report
    /// </summary>
    public sealed class ReportWashAreaStatusFilterDTO : ReportFilterTransferObject
    {
        #region Date/Time Filters

        /// <summary>
        /// Do not return records before the specified date
        /// </summary>
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// Do not return records after the specified date
        /// </summary>
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Do not return records Before the specified time on the same day as "Date To"
        /// </summary>
        public TimeSpan? TimeFrom { get; set; }

        /// <summary>
        /// Do not return records After the specified time on the same day as "Date To"
        /// </summary>
        public TimeSpan? TimeTo { get; set; }

        /// <summary>
        /// Tick form of TimeFrom for the washer report. It has to be set alongside TimeFrom because
        /// nothing here derives one from the other. For example, 17:00 is 612,000,000,000 ticks.
        /// </summary>
        public long? TimeFromTicks { get; set; }

        /// <summary>
        /// Tick form of TimeTo. It is independent of TimeTo in this class, so set both together.
        /// </summary>
        public long? TimeToTicks { get; set; }

        #endregion Date/Time Filters

        #region Int Filters

        /// <summary>
        /// Return records with specified cycle number
        /// </summary>
        public int? CycleNumber { get; set; }

        #endregion Int Filters

        #region String Filters

        /// <summary>
        /// Return records with specified lot/batch number
        /// </summary>
        public string LotBatchNumber { get; set; }

        /// <summary>
        /// The string to match in items notes
        /// </summary>
        public string NoteText { get; set; }

        /// <summary>
        /// The way to compare the text
        /// </summary>
        public ReportFilterTypeEnum NoteFilterType { get; set; }

        #endregion String Filters

        #region CyleDuration (double) Filters

        /// <summary>
        /// Return records with specified cycle duration hour component
        /// </summary>
        public int? DurationHours { get; set; }

        /// <summary>
        /// Return records with specified cycle duration minutes component
        /// </summary>
        public int? DurationMins { get; set; }

        /// <summary>
        /// Combined duration (minutes).  This is set during validation for use during filtering
        /// </summary>
        public double? Duration { get; set; }

        /// <summary>
        /// The way to compare the duration
        /// </summary>
        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }

        #endregion Int Filters

        #region List Filters

        /// <summary>
        /// List of Event Statuses to filter on
        /// </summary>
        public List<TrackedEntityStatusEnum> WasherStatusList { get; set; }

        /// <summary>
        /// List of washer ids to filter on
        /// </summary>
        public List<Guid> WasherIds { get; set; }

        /// <summary>
        /// Return washer records that have the specified extra process
        /// </summary>
        public List<Guid> ExtraProcessIds { get; set; }

        /// <summary>
        /// List of Free text reasons for cancelation to filter on
        /// </summary>
        public List<string> ReasonTextList { get; set; }

        /// <summary>
        /// Return washer records that have the specified processing site
        /// </summary>
        public List<Guid> ProcessingSiteIds { get; set; }

        /// <summary>
        /// Return washer records that have the specified operator
        /// </summary>
        public List<Guid> OperatorIds { get; set; }

        #endregion List Filters
    }
}
