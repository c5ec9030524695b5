using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a return instrument
    /// </summary>
    public sealed class GetItemForActionReturnRequest : GetEntityRequest
    { }
}
