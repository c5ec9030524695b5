using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a pack's disabled comments
    /// </summary>
    public sealed class SavePackCommentListRequest : SaveEntityRequest<PackCommentListDTO> { }
}
