using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Roles
    /// </summary>
    public sealed class SearchRoleRequest: SearchEntityRequest<RoleFilterDTO>
    {
    }
}
