/*
 * CustomRequest with no members at all; its type is its only content.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class SeedBookingDatabaseRequest : CustomRequest
    {
    }
}
