using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a group of pack's which have
    /// been made conformant
    /// </summary>
    public sealed class SavePackSectionGroupRequest : SaveEntityRequest<PackSectionGroupDTO> { }
}
