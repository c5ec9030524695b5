/*
 * Search response whose rows are WorkstationDeviceHeaderDTO; the body is empty.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class WorkstationDeviceSearchResponse : SearchEntityResponse<WorkstationDeviceHeaderDTO>
    {
    }
}
