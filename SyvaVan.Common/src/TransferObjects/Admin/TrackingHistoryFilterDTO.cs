using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries tracked packs filter information.
    /// TrackingHistoryFilterDTO encapsulates tracking filter information.
    /// </summary>
    public sealed class TrackingHistoryFilterDTO : FilterTransferObject {
        /// <summary>
        /// This is the starting date of the interval.
        /// </summary>
        /// <seealso cref="Nullable<DateTime>"/>
        public Nullable<DateTime> FromDate { get; set; }
        /// <summary>
        /// This is the ending date of the interval.
        /// </summary>
        /// <seealso cref="Nullable<DateTime>"/>
        public Nullable<DateTime> ToDate { get; set; }
        /// <summary>
        /// This is the site location identifier.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Nullable<Guid> SiteLocationId { get; set; }
        /// <summary>
        /// This is the list of statuses which need to be included in the results.
        /// </summary>
        /// <seealso cref="List<TrackedEntityStatusEnum>"/>
        public List<TrackedEntityStatusEnum> PackStatusToInclude { get; set; }
        /// <summary>
        /// This is the year which identifies the required tracking history.
        /// </summary>
        /// <seealso cref="int"/>
        public int Year { get; set; }
        /// <summary>
        /// This is an array which identifies the status of the tracking history. Within previous years only one status is allowed.
        /// </summary>
        /// <seealso cref="TrackedEntityStatusEnum[]"/>
        public TrackedEntityStatusEnum[] Status { get; set; }
        /// <summary>
        /// This is type restriction of the required tracking history.
        /// </summary>
        /// <seealso cref="Nullable<TrackedEntityTypeEnum>"/>
        public Nullable<TrackedEntityTypeEnum> Type { get; set; }
        /// <summary>
        /// This is a tracking identifier that can be used to construct the path of the tracking history.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Nullable<Guid> TrackingId { get; set; }

    }
}
