/*
 * Search response of RoleHeaderDTO rows, adding no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class RoleSearchResponse : SearchEntityResponse<RoleHeaderDTO>
    {
    }
}
