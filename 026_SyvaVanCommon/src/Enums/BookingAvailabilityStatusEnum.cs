namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Maps to the error codes returned from the Availability Service's Check Booking Availability process
    /// </summary>
    public enum BookingAvailabilityStatusEnum
    {
        /// <summary>
        /// These must stay equal to the codes the availability check returns. Renumbering any of
        /// them breaks that mapping.
        /// </summary>
        PackAvailabilityAll = 0,
        PackAvailabilityConcession = 1,
        PackAvailabilityNone = 2,
        PackListUnknown = 3,
        NoPacksToAllocate = 4,
        CheckInProgress = 5,
        BookingDeclined = 6
    }
}
