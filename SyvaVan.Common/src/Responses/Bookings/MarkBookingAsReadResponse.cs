/*
 * CustomResponse subtype with no members; only its type sets it apart.
 */
namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class MarkBookingAsReadResponse : CustomResponse
    {
    }
}
