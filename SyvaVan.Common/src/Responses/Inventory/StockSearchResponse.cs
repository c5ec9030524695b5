/*
 * Derives from SearchEntityResponse with StockHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class StockSearchResponse : SearchEntityResponse<StockHeaderDTO>
    {
    }
}
