using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving an Role
    /// </summary>
    public sealed class SaveRoleRequest: SaveEntityRequest<RoleFullDTO>
    {
        
    }
}
