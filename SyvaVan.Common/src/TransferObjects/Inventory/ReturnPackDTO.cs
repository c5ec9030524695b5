namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    /// <summary>
    /// Return Pack DTO that links Pack Tracking and Return Detail to provide info on returned pack
    /// Use-case is when a pack is returned and then undone and then returned again (with and without using the Undo function) OR when Out-Of-Set is used
    /// </summary>
    [Serializable]
    public sealed class ReturnPackDTO : TransferObject
    {
        /// <summary>
        /// The returned and sent-to transfer points are carried as both an id and a display name,
        /// so a returned pack can be shown without a further lookup.
        /// </summary>
        public Guid ReturnedTransferPointId { get; set; }
        public string ReturnedTransferPointName { get; set; }
        public Guid SentToTransferPointId { get; set; }
        public string SentToTransferPointName { get; set; }
        /// <summary>
        /// This links the return to the pack tracking record for the same return event.
        /// </summary>
        public PackTrackingDTO ReturnPackTracking { get; set; }
    }
}
