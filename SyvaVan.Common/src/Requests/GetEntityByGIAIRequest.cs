namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for fetches of an entity by its scanned GIAI code.
    /// </summary>
    public abstract class GetEntityByGIAIRequest : CustomRequest
    {
        public string EntityCode { get; set; }
    }
}
