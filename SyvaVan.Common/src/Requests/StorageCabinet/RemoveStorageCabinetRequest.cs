namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for removing a StorageCabinet
    /// </summary>
    public sealed class RemoveStorageCabinetRequest : RemoveEntityRequest
    {
        /// <summary>
        /// Reason recorded when the storage cabinet is deactivated rather than deleted.
        /// </summary>
        public string DeactivationReason { get; set; }
    }
}
