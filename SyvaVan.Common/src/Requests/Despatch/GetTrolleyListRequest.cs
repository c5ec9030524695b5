namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Returns the trolley list and has no parameters of its own.
    /// </summary>
    public sealed class GetTrolleyListRequest: GetEntityListRequest
    {}
}
