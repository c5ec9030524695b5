namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Finds the booking that has the given appointment reference; used to keep references unique.
    /// </summary>
    public sealed class GetBookingByAppointmentReferenceRequest : CustomRequest
    {
        public string AppointmentReference { get; set; }

        /// <summary>
        /// True to look among manual appointments not yet confirmed as well.
        /// </summary>
        public bool IncludePendingManualAppointments { get; set; }
    }
}
