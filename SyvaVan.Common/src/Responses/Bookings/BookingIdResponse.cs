/*
 * Adds to EntityIdResponse one bool, IsPendingManualAppointment, false unless set.
 */
namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class BookingIdResponse : EntityIdResponse
    {
        public bool IsPendingManualAppointment { get; set; }
    }
}
