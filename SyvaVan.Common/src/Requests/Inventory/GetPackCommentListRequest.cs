using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a list of current comments attached to a pack definition
    /// </summary>
    public sealed class GetPackCommentListRequest : GetEntityRequest { }
}
