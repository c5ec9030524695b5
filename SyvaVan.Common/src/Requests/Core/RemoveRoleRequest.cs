namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove Role
    /// </summary>
    public sealed class RemoveRoleRequest: RemoveEntityRequest
    {
 
    }
}
