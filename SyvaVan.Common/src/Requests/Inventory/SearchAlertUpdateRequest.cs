using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search packs for alert updates
    /// </summary>
    public sealed class SearchAlertUpdateRequest : SearchEntityRequest<AlertUpdateFilterDTO> { }
}
