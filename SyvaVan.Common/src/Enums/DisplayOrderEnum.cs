/*
 * Sort orders for lists, with explicit values; Description is zero, so an unset field reads as
 * Description. Date orders come in newest-first and oldest-first pairs with adjacent values, for
 * example 3 and 4.
 */
namespace SyvaVan.Common.Enums
{
    public enum DisplayOrderEnum
    {
        Description = 0,
        Code = 1,
        UserCode = 2,
        DateNewestFirst = 3,
        DateOldestFirst = 4,
        SecondDateNewestFirst = 5,
        SecondDateOldestFirst = 6,

        // Members the client's screens of other versions name.
        AppointmentStartDateLatestFirst = 7,
        AppointmentStartDateOldestFirst = 8,
        ByAppointmentTimeDescending = 9,
        ExpiryDateNewestFirst = 10,
        ExpiryDateOldestFirst = 11,
        LastScannedNewestFirst = 12,
        LastScannedOldestFirst = 13,
        RecordCreationDateLatestFirst = 14,
        RecordCreationDateOldestFirst = 15,
        UniqueCode = 16
    }
}
