/*
 * Search response over BookedPackPriorityDTO rows, adding nothing to SearchEntityResponse.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class BookedPackPrioritySearchResponse : SearchEntityResponse<BookedPackPriorityDTO>
    {
    }
}
