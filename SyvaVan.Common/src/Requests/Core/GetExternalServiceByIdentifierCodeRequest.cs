namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the external service that has the given identifier code; used to keep codes unique.
    /// </summary>
    public sealed class GetExternalServiceByIdentifierCodeRequest : CustomRequest
    {
        public string IdentifierCode { get; set; }
    }
}
