using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a list of pack definitions which are not conformant
    /// </summary>
    public sealed class GetPackSectionGroupRequest : GetEntityRequest { }
}
