using System.Linq;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are fixed explicitly, so declaration order does not matter. ReadyForReturn (8) is
    /// listed before ReturnToSupplier (7), so sorting by value differs from the listed order. The
    /// value 9 is ReadyToCollect, not the next step after 8. Any new status needs an unused number
    /// and a case in GetStatusDescription, or it displays as "Pending".
    /// </summary>
    public enum LoanKitStatusEnum
    {
        /// <summary>
        /// Initial default state of the loan kit. Usually used when experience requests organise pack items (e.g if 2599 booked without RF prefs)
        /// </summary>
        Pending = 0,

        /// <summary>
        /// Kit has been ordered from supplier and marked so
        /// </summary>
        Ordered = 1,

        /// <summary>
        /// Kit has been cancelled by the requester. Further action prevents physical location update
        /// </summary>
        Cancelled = 2,

        /// <summary>
        /// Kit has been delivered to the host site
        /// </summary>
        Delivered = 3,

        /// <summary>
        /// Kit has been inspected and passed keeping for the next step in the workflow
        /// </summary>
        Inspected = 4,

        /// <summary>
        /// Kit has been inspected and rejected
        /// </summary>
        Rejected = 5,

        /// <summary>
        /// Kit has been used in a procedure and ready for the next step in the workflow
        /// </summary>
        InUse = 6,

        /// <summary>
        /// Kit is ready to be returned back to the supplier
        /// </summary>
        ReadyForReturn = 8,

        /// <summary>
        /// Kit has been returned back to the supplier
        /// </summary>
        ReturnToSupplier = 7,

        /// <summary>
        /// Kit has been marked as ready for collection by the requester.
        /// This status will be assigned to the kit a day prior to the A&G deadline being reached. 
        /// Kit can only be marked at this status if it is not external. 
        /// The A&G deadline can be recalculated and the status reverted to which ever step it was at prior to this point being reached.
        /// </summary>
        ReadyToCollect = 9,

        /// <summary>
        /// Kit has been marked as closed and reuse as possible. 
        /// This step will typically follow on from ready to return, unless the kit is not actually use and is ready to get 
        /// back into stock (with no decon/sterilization required)
        /// </summary>
        Closed = 10,

        /// <summary>
        /// The kit is being marked as not required in a procedure.
        /// Put in so that the kit does not show as incorrect if required in a procedure to those searching for available 
        /// replacement kits
        /// </summary>
        NotNeeded = 11,

        // Members the client's screens of other versions name.
        AmendmentMade = 12,
        BeingBuilt = 13,
        Boxing = 14,
        Cleaning = 15,
        Complete = 16,
        Decontamination = 17,
        Dispute = 18,
        Issued = 19,
        IssuedWithAddition = 20,
        IssuedWithMissing = 21,
        NotComplete = 22,
        NotReady = 23,
        OnLoan = 24,
        OnSite = 25,
        Overdue = 26,
        PendingBooking = 27,
        PendingDelivery = 28,
        PendingOff = 29,
        PendingSterilisation = 30,
        Provisional = 31,
        Ready = 32,
        RedFlagged = 33,
        Removed = 34,
        ReturnPending = 35,
        Returned = 36,
        Scheduled = 37,
        SigningAndContents = 38,
        Sterilisation = 39,
        ToSteriliser = 40
    }
}
