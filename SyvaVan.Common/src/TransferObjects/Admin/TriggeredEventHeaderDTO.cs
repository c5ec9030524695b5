namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries triggered event details.
    /// This DTO encapsulates triggered event information to be displayed on the grid.
    /// </summary>
    public sealed class TriggeredEventHeaderDTO : TriggeredEventDTO {
        /// <summary>
        /// Names shown in the grid, resolved from the ids. They may be null when no site location
        /// or transfer point is set.
        /// </summary>
        public string EventName { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string SiteLocationName { get; set; }
        public string TransferPointName { get; set; }
    }
}
