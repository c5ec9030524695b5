namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit. Recalculated = 7 follows Closed by number, not by workflow order.
    /// </summary>
    public enum BookingStatusEnum
    {
        New = 0,
        Updated = 1,
        Approved = 2,
        Declined = 3,
        Cancelled = 4,
        Closed = 5,
        PackListUnknown = 6,
        Recalculated = 7
    }
}
