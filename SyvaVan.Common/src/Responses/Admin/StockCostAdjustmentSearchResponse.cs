/*
 * Search response that returns StockCostAdjustmentHeaderDTO rows, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class StockCostAdjustmentSearchResponse : SearchEntityResponse<StockCostAdjustmentHeaderDTO>
    {
    }
}
