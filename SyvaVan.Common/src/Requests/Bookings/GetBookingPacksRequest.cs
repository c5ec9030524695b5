/*
 * CustomRequest with a single BookingId, which is Guid.Empty when not set.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;

    public sealed class GetBookingPacksRequest : CustomRequest
    {
        #region Properties

        public Guid BookingId { get; set; }

        #endregion
    }
}
