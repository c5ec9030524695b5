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
        BookingDeclined = 6,

        // Members the client's screens of other versions name.
        AllSetsAvailable = 7,
        Available = 8,
        Cancelled = 9,
        Declined = 10,
        Locked = 11,
        Reserved = 12,
        SetListUnknown = 13,
        SetsAvailableWithConcession = 14,
        SetsNotAvailable = 15,
        WaitingForClarification = 16,
        Wip = 17,
        Working = 18
    }
}
