/*
 * EntityResponse over WorkstationDeviceFullDTO, with no members declared.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class WorkstationDeviceResponse : EntityResponse<WorkstationDeviceFullDTO>
    {
    }
}
