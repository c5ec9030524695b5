using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Search the Theatre Item Groups
    /// </summary>
    public sealed class SearchTheatreItemGroupRequest : SearchEntityRequest<TheatreItemGroupFilterDTO>
    {
    }
}
