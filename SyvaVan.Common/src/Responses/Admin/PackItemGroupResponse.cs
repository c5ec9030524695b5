using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    /// <summary>
    /// Reply returning a pack item group.
    /// </summary>
    public sealed class PackItemGroupResponse : EntityResponse<PackItemGroupDTO>
    {
    }
}
