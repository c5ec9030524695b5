/*
 * Fixes the SearchEntityRequest type argument to BookingPreferenceFilterDTO and adds nothing else.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SearchBookingPreferenceRequest : SearchEntityRequest<BookingPreferenceFilterDTO>
    {
    }
}
