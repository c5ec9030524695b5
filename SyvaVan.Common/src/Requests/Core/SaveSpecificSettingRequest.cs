/*
 * Sealed SaveEntityRequest carrying a single SettingDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveSpecificSettingRequest: SaveEntityRequest<SettingDTO>
    { }
}
