/*
 * EntityResponse over RoleFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class RoleResponse : EntityResponse<RoleFullDTO>
    {
    }
}
