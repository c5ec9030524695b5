namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit, from 0 to 6, so reordering the list does not change them.
    /// </summary>
    public enum EnumeratedTypeEnum
    {
        ScanWarning = 0,
        ScanTheatreWarning = 1,
        PackImport = 2,
        MultiSiteWarning = 3,
        ExpiredStockWarning = 4,
        BookingConcession = 5,
        PackUnavailableReason = 6
    }
}
