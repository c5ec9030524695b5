namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Gets every storage cabinet, and inactive ones as well when the flag is set.
    /// </summary>
    public sealed class GetAllStorageCabinetRequest : CustomRequest
    {
        /// <summary>
        /// Is to include inactive StorageCabinets
        /// </summary>
        public bool IncludeInactiveRecords { get; set; }
    }
}
