/*
 * Save request bound to the full login DTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveLoginRequest: SaveEntityRequest<LoginFullDTO>
    {
        
    }
}
