using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a Pack Priority
    /// </summary>
    public sealed class SavePackPriorityRequest : SaveEntityRequest<PackPriorityFullDTO> { }
}
