using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Report Autoclave Content Request
    /// </summary>
    public sealed class ReportAutoclaveContentFilterDTO : ReportFilterTransferObject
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

        /// <summary>
        /// The string to match in items notes
        /// </summary>
        public string NoteText { get; set; }

        /// <summary>
        /// The way to compare the note
        /// </summary>
        public ReportFilterTypeEnum NoteFilterType { get; set; }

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
        /// Return autoclave records that have the specified autoclave unit
        /// </summary>
        public List<Guid> AutoclaveIds { get; set; }

        /// <summary>
        /// Return records with specified processing site of its pack items
        /// </summary>
        public List<Guid> ProcessingSiteIds { get; set; }

        /// <summary>
        /// Return autoclave records that have the specified operator
        /// </summary>
        public List<Guid> OperatorIds { get; set; }

        /// <summary>
        /// Return records with specified item type
        /// </summary>
        public List<Guid> ItemTypeIds { get; set; }

        #endregion List Filters

        #region Bool Filters

        /// <summary>
        /// True Return autoclave records that are load events, false return unload events
        /// </summary>
        public bool? IsLoad { get; set; }

        #endregion Bool Filters

        #region Int Filters

        /// <summary>
        /// Return autoclave records that have the specified cycle number
        /// </summary>
        public int? CycleNumber { get; set; }

        #endregion Int Filters

        #region Additional

        /// <summary>
        /// Gets or sets a value indicating whether to use the original load/unload request for deriving the report
        /// Generally, this is left as false, and member pack items determine the report output
        /// For missing item returns, exclude the batch and member pack items from the report, but show the original request
        /// </summary>
        public bool UseOriginalRequest { get; set; }

        #endregion Additional
    }
}
