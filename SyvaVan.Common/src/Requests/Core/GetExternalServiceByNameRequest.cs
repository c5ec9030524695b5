namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the external service that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetExternalServiceByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
