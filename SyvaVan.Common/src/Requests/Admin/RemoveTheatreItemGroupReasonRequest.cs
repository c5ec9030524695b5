namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to remove a Theatre Item Group
    /// </summary>
    public sealed class RemoveTheatreItemGroupReasonRequest : RemoveEntityRequest
    {
    }
}
