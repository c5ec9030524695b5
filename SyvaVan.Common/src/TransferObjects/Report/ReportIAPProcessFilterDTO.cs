using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Filters for the IAP Process Report
    /// </summary>
    public sealed class ReportIAPProcessFilterDTO : ReportFilterTransferObject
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
        /// Do not return records before the specified time
        /// </summary>
        public TimeSpan? TimeFrom { get; set; }

        /// <summary>
        /// Do not return records after the specified time
        /// </summary>
        public TimeSpan? TimeTo { get; set; }

        /// <summary>
        /// Used for json serialization
        /// </summary>
        public long? TimeFromTicks { get; set; }

        /// <summary>
        /// Used for json serialization
        /// </summary>
        public long? TimeToTicks { get; set; }

        #endregion Date/Time Filters

        #region String Filters

        /// <summary>
        /// Return records with specified unique code
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// Return records with specified User Code
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// Return records with specified GIAI
        /// </summary>
        public string GIAI { get; set; }

        /// <summary>
        /// Return records with specified lot number
        /// </summary>
        public int? LotNumber { get; set; }

        /// <summary>
        /// True to return items that are marked as Trackable
        /// </summary>
        public bool? IsTrackable { get; set; }

        /// <summary>
        /// The string to match in items description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The way to compare the description
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        #endregion String Filters

        #region List Filters

        /// <summary>
        /// List of statuses to filter on
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusList { get; set; }

        /// <summary>
        /// Return records with specified transfer point/wards
        /// </summary>
        public List<Guid> TransferPointIds { get; set; }

        /// <summary>
        /// Return records with specified speciality
        /// </summary>
        public List<Guid> SpecialityIds { get; set; }

        /// <summary>
        /// Return records with specified processing site of its pack items
        /// </summary>
        public List<Guid> ProcessingSiteIds { get; set; }

        /// <summary>
        /// Return records with specified operator
        /// </summary>
        public List<Guid> OperatorIds { get; set; }

        /// <summary>
        /// Return records with specified packs of category
        /// </summary>
        public List<Guid> PackCategoryIds { get; set; }

        /// <summary>
        /// Return records with specified item type
        /// </summary>
        public List<Guid> ItemTypeIds { get; set; }

        #endregion List Filters

        #region Bool Filters

        /// <summary>
        /// True to return records that are starts, false to return ends... null to show all.
        /// </summary>
        public bool? IsProcessStart { get; set; }

        #endregion

        #region Int Filters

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
    }
}
