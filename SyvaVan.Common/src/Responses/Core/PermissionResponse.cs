/*
 * EntityResponse specialised to PermissionFullDTO, adding nothing of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class PermissionResponse : EntityResponse<PermissionFullDTO>
    {
    }
}
