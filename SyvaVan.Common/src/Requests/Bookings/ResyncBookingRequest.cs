/*
 * CustomRequest with a nullable BookingId, so null stays distinct from Guid.Empty.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;

    public sealed class ResyncBookingRequest : CustomRequest
    {
        #region Properties

        public Guid? BookingId { get; set; }

        #endregion
    }
}
