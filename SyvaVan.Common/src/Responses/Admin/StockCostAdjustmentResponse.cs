/*
 * Single-entity response typed to StockCostAdjustmentFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class StockCostAdjustmentResponse : EntityResponse<StockCostAdjustmentFullDTO>
    {
    }
}
