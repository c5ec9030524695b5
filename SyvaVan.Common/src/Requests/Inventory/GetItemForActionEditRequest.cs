using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get an edit instrument
    /// </summary>
    public sealed class GetItemForActionEditRequest : GetEntityRequest
    { }
}
