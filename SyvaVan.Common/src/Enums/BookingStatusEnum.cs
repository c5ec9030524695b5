/*
 * Booking statuses with explicit integer values; New is zero, so an unset status reads as New.
 */
namespace SyvaVan.Common.Enums
{
    public enum BookingStatusEnum
    {
        New = 0,
        Updated = 1,
        Approved = 2,
        Declined = 3,
        Cancelled = 4,
        Closed = 5,
        PackListUnknown = 6,
        Recalculated = 7,

        // Members the client's screens of other versions name.
        Arrived = 8,
        Awaiting = 9,
        DoNotUse = 10,
        Drafted = 11,
        Final = 12,
        Fulfilled = 13,
        Open = 14,
        OutDated = 15,
        Provisional = 16,
        Rejected = 17,
        SetListUnknown = 18,
        SystemDeleted = 19,
        UnableToClamp = 20,
        Wip = 21
    }
}
