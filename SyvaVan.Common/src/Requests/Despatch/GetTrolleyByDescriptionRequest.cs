namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Finds the trolley that has the given description; used to keep descriptions unique.
    /// </summary>
    public sealed class GetTrolleyByDescriptionRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
