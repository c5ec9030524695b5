namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Finds the washer that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetWasherByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
