namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Deactivates a pack item group.
    /// </summary>
    public sealed class RemovePackItemGroupReasonRequest : RemoveEntityRequest
    {
    }
}
