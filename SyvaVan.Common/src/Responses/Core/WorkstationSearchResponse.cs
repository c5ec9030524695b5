/*
 * Search response of WorkstationHeaderDTO rows; no members are added.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class WorkstationSearchResponse : SearchEntityResponse<WorkstationHeaderDTO>
    {
    }
}
