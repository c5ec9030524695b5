/*
 * Search request filtered by StockCostAdjustmentFilterDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchStockCostAdjustmentRequest : SearchEntityRequest<StockCostAdjustmentFilterDTO>
    {
    }
}
