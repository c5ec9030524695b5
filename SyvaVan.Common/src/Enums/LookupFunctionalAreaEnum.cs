/*
 * Functional areas that lookups belong to, with explicit values from PackManagement at zero; a
 * stored number keeps its area only while these values stay unchanged.
 */
namespace SyvaVan.Common.Enums
{
    public enum LookupFunctionalAreaEnum
    {
        PackManagement = 0,
        TransferPointManagement = 1,
        StockManagement = 2,
        WasherManagement = 3,
        StorageCabinetManagement = 4,
        IAPManagement = 5,
        AutoclaveManagement = 6,
        StockModuleManagement = 7,
        GeneralListManagement = 8,
        NonConformance = 9,
        LoanKitOrder = 10,
        BookingManagement = 11,
        LogisticsManagement = 12,

        // Members the client's screens of other versions name.
        TransferPoints = 13,
        TransportManagement = 14,
        TraySetManagement = 15
    }
}
