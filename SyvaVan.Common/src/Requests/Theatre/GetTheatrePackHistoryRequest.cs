/*
 * Sealed search request typed on TheatrePackHistoryFilterDTO, despite the Get prefix in its name.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetTheatrePackHistoryRequest : SearchEntityRequest<TheatrePackHistoryFilterDTO> { }
}
