using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for removing a quick stock item
    /// </summary>
    public sealed class StockQuickRemoveRequest : SaveEntityRequest<StockQuickRemoveDTO> { }
}
