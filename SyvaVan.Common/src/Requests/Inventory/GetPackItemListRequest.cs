using SyvaVan.Common.Enums;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a list of pack items for a sterilising pack
    /// </summary>
    public sealed class GetPackItemListRequest : GetEntityRequest
    { }
}
