/*
 * Lists the kinds of storage cabinet process, with explicit values; None is 0, so a
 * default-initialised value of this type reads as None.
 */
namespace SyvaVan.Common.Enums {
    public enum StorageCabinetProcessTypeEnum {
        None = 0,

        LeaveLoad = 1,
        CancelLoad = 2,
        CancelUnload = 3,
        FinishLoad = 4,
        Unload = 5,

        FailLoad = 6,
        FailLoadToIAP = 7,
        FailLoadToWasher = 8,

        AddPacksFromTrolley = 9,
        AddPacksFromFailedLoad = 10,

        // Members the client's screens of other versions name.
        Leave = 11,
        NoChanges = 12
    }
}
