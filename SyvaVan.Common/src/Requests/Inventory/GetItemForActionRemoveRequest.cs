using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a remove instrument
    /// </summary>
    public sealed class GetItemForActionRemoveRequest : GetEntityRequest
    { }
}
