/*
 * Search request whose filter type is TheatreReportGroupFilterDTO; it declares no members of its
 * own.
 */
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SearchTheatreReportGroupRequest : SearchEntityRequest<TheatreReportGroupFilterDTO>
    {
    }
}
