using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries an individual tracking status.
    /// This DTO encapsulates tracking status.
    /// </summary>
    public sealed class TrackingStatusDTO : TransferObject {
        /// <summary>
        /// This is the tracking status.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Underlying status values that share the one Description. Several enum values can map to
        /// the same text.
        /// </summary>
        public IList<TrackedEntityStatusEnum> StatusList { get; set; }
    }
}
