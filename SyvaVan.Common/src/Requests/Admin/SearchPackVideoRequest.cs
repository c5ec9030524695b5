using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Search the Pack Videos
    /// </summary>
    public sealed class SearchPackVideoRequest : SearchEntityRequest<PackVideoFilterDTO>
    {
    }
}
