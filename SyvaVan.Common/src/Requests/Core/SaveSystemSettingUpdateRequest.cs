/*
 * Sealed SaveEntityRequest carrying a SystemSettingUpdateDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveSystemSettingUpdateRequest: SaveEntityRequest<SystemSettingUpdateDTO>
    {
    }
}
