/*
 * Sealed SearchEntityRequest filtered by a WorkstationDeviceFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchWorkstationDeviceRequest: SearchEntityRequest<WorkstationDeviceFilterDTO>
    { }
}
