namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to remove a repair service location
    /// </summary>
    public sealed class RemoveRepairServiceLocationRequest : RemoveEntityRequest
    {
    }
}
