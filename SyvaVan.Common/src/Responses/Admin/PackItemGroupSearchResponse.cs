using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    /// <summary>
    /// Paged search results for pack item groups.
    /// </summary>
    public sealed class PackItemGroupSearchResponse : SearchEntityResponse<PackItemGroupDTO>
    {
    }
}
