namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values 0 to 23 are explicit; append new event types at the end rather than renumbering.
    /// </summary>
    public enum TriggeredEventTypeEnum
    {
        // In theatre
        NonConformanceInTheatre = 0,

        // In transfers
        NonConformanceInTransfers = 1,

        /// <summary>
        /// Raised when a non-conformance reaches its target date.
        /// </summary>
        NonConformanceTargetDateReached = 2,

        NonConformanceConcessionExpiryDateReached = 3,

        // Note added
        NonConformanceNoteAdded = 4,

        /// <summary>
        /// This is a stock event, not a non-conformance, even though it sits among them.
        /// </summary>
        StockItemLevel = 5,

        // In SSD
        NonConformanceInSSD = 6,

        // In admin
        NonConformanceInAdmin = 7,

        // Item action result - Concession Expiry Date
        ItemActionConcessionExpiryDateReached = 8,

        /// <summary>
        /// Booking events start here and continue at 10, 11, 14 and 15, interleaved with the
        /// priority events.
        /// </summary>
        UnreadBookingToReview = 9,

        /// <summary>
        /// The member name spells "Depature" one line below; keep that spelling, because it is the
        /// identifier callers use.
        /// </summary>
        BookingDeclined = 10,

        // Booking - departure from SSD is not complete
        BookingDepatureFromSSDOverdue = 11,

        // Priority in theatre
        PriorityAddedInTheatre = 12,

        // Priority in transfers
        PriorityAddedInTransfers = 13,

        // Booking - Booking failed
        BookingFailed = 14,

        // Booking - Booking Update failed
        BookingUpdateFailed = 15,

        // Unknown Trolley Picked Up
        UnknownTrolleyPickedUp = 16,

        // Unknown Trolley Scanned
        UnknownTrolleyScanned = 17,

        // Unknown Item Scanned
        UnknownItemScanned = 18,

        // Unknown Transfer Point
        TransferPointUnknown = 19,

        // Trolley Could Not be Loaded
        TrolleyCouldNotBeLoaded = 20,

        // Loanpack Automatic Import Successful
        LoanPackAutomaticImportSuccessful = 21,

        // Loanpack Automatic Import Failed
        LoanPackAutomaticImportFailed = 22,

        // Loanpack Automatic Import Max failures reached
        LoanPackImportMaximumFailuresReached = 23,

        // Members the client's screens of other versions name.
        BookingEvent = 24
    }
}
