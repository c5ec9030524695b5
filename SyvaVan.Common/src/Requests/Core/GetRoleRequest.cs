namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Role
    /// </summary>
    public sealed class GetRoleRequest : GetEntityRequest { }
}
