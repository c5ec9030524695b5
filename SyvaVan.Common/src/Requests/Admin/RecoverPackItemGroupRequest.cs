namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Reactivates a deactivated pack item group.
    /// </summary>
    public sealed class RecoverPackItemGroupRequest : RecoverEntityRequest
    {
    }
}
