namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Finds the washer cart that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetWasherCartByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
