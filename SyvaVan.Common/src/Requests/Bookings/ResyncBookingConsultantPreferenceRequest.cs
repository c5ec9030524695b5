/*
 * CustomRequest carrying a nullable ConsultantPreferenceId and a ConsultantPreferenceFilterDTO in
 * filter; both are null until set, and each can be set independently.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class ResyncBookingConsultantPreferenceRequest : CustomRequest
    {
        #region Properties

        public Guid? ConsultantPreferenceId { get; set; }

        public ConsultantPreferenceFilterDTO filter { get; set; }

        #endregion
    }
}
