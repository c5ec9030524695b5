/*
 * Sealed subtype of StockHeaderDTO that adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class SoftPackStockFullDTO : StockHeaderDTO
    {
    }
}
