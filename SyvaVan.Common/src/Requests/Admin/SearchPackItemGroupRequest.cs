using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Searches pack item groups by the filter given.
    /// </summary>
    public sealed class SearchPackItemGroupRequest : SearchEntityRequest<PackItemGroupFilterDTO>
    {
    }
}
