using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Saves a pack item group.
    /// </summary>
    public sealed class SavePackItemGroupRequest : SaveEntityRequest<PackItemGroupDTO>
    {
    }
}
