/*
 * Sealed search request typed on TheatreFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SearchTheatreRequest : SearchEntityRequest<TheatreFilterDTO> { }
}
