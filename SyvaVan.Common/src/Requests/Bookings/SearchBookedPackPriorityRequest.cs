/*
 * Search request bound to the booked pack priority filter, adding no members.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class SearchBookedPackPriorityRequest : SearchEntityRequest<BookedPackPriorityFilterDTO>
    {
    }
}
