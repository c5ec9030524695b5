using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search which sites a pack item header
    /// has been used at
    /// </summary>
    public sealed class SearchPackItemHeaderUsedRequest : SearchEntityRequest<PackItemHeaderFilterDTO>
    {
    }
}
