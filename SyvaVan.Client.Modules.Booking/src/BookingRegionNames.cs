/*
 * Holds one string constant naming the booking main display region.
 */
namespace SyvaVan.Client.Modules.Booking
{
    public static class BookingRegionNames
    {
        public const string MainDisplayRegion = "BookingMainDisplayRegion";
    }
}
