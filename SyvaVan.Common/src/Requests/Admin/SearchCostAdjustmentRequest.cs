/*
 * Search request filtered by CostAdjustmentFilterDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchCostAdjustmentRequest : SearchEntityRequest<CostAdjustmentFilterDTO>
    {
    }
}
