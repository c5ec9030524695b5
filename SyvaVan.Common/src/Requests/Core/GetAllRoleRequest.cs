namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all Roles
    /// </summary>
    public sealed class GetAllRoleRequest : GetEntityListRequest { }
}
