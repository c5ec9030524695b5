/*
 * Sealed SaveEntityRequest specialised to WorkstationDeviceDefaultsDTO, adding no members of its
 * own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class AuthenticateWorkstationDeviceRequest: SaveEntityRequest<WorkstationDeviceDefaultsDTO>
    {}
}
