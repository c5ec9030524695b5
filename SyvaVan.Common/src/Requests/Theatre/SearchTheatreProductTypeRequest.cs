/*
 * Sealed search request typed on TheatreProductTypeFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SearchTheatreProductTypeRequest : SearchEntityRequest<TheatreProductTypeFilterDTO> { }
}
