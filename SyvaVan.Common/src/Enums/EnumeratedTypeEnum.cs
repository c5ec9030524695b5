/*
 * Categories for EnumeratedValueEnum flags, such as the MultiSiteWarning block there. Because
 * those flag blocks reuse the same bit values, a flag number alone can match several names, and
 * this category tells which block it belongs to. Values are explicit, with ScanWarning at zero.
 */
namespace SyvaVan.Common.Enums
{
    public enum EnumeratedTypeEnum
    {
        ScanWarning = 0,
        ScanTheatreWarning = 1,
        PackImport = 2,
        MultiSiteWarning = 3,
        ExpiredStockWarning = 4,
        BookingConcession = 5,
        PackUnavailableReason = 6,

        // Members the client's screens of other versions name.
        EquipmentRequestStockExpired = 7,
        IAPAlert = 8,
        Inventory = 9,
        LocationAndPerson = 10,
        Lookups = 11,
        Message = 12,
        Module = 13,
        None = 14,
        Pack = 15,
        PatientIdWarning = 16,
        ReportFilter = 17,
        ScanPack = 18,
        ScanResultType = 19,
        SinglePatient = 20,
        SsdVersion = 21,
        StockExpired = 22,
        TrackedEntityEnumWarnings = 23,
        TrackedEntityStatus = 24,
        TrolleyWarnings = 25,
        Warning = 26,
        WarningType = 27
    }
}
