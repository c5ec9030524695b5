using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search packs for a site/worksite
    /// </summary>
    public sealed class SearchPackCommentUpdateRequest : SearchEntityRequest<PackCommentUpdateFilterDTO> { }
}
