/*
 * Search request whose filter type is TheatreProductFilterDTO; it declares no members of its own.
 */
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SearchTheatreProductRequest : SearchEntityRequest<TheatreProductFilterDTO>
    {
    }
}
