namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Finds the storage cabinet that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetStorageCabinetByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
