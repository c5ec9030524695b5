using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries an individual tracking status with area.
    /// This DTO encapsulates tracking status with an area.
    /// </summary>
    public sealed class TrackingStatusAreaDTO : TransferObject {
        /// <summary>
        /// Area whose statuses are described.
        /// </summary>
        public TrackedStatusAreaEnum Area { get; set; }
        /// <summary>
        /// Display text for Area.
        /// </summary>
        public string AreaDescription { get; set; }
        /// <summary>
        /// Descriptions of the statuses in the area. It is null until assigned.
        /// </summary>
        public IList<string> StatusDescList { get; set; }
    }
}
