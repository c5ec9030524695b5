using System.Collections.Generic;
using Newtonsoft.Json;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries an individual tracking status with area.
    /// This DTO encapsulates tracking status with an area.
    /// </summary>
    public sealed class ReportProcessingAreaTrackingStatusDTO : TransferObject {
        /// <summary>
        /// Area that the statuses below are grouped under.
        /// </summary>
        public ReportProcessingAreaEnum Area { get; set; }
        /// <summary>
        /// Statuses shown for that area. The list is not initialised here, so it stays null until
        /// assigned.
        /// </summary>
        public IList<TrackingStatusDTO> Statuses { get; set; }
    }
}
