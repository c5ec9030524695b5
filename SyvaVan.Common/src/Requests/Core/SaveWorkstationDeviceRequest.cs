/*
 * Sealed SaveEntityRequest carrying a WorkstationDeviceFullDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveWorkstationDeviceRequest: SaveEntityRequest<WorkstationDeviceFullDTO>
    { }
}
