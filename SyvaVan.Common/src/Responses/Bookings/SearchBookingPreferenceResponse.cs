/*
 * Search response whose rows are BookingPreferenceHeaderDTO; the class declares no members.
 */
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class SearchBookingPreferenceResponse : SearchEntityResponse<BookingPreferenceHeaderDTO>
    {
    }
}
