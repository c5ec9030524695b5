namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Fetches a trolley by id through GetEntityRequest.
    /// </summary>
    public sealed class GetTrolleyRequest: GetEntityRequest
    { }
}
