/*
 * Kinds of autoclave load and unload action, each with a fixed integer, so stored numbers keep
 * their meaning if members are reordered.
 */
namespace SyvaVan.Common.Enums
{
    public enum AutoclaveProcessTypeEnum
    {
        /// <summary>
        /// Zero is None, the value an uninitialised field of this type holds.
        /// </summary>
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
        AddFailedLoad = 11,
        Cancelled = 12,
        FailDecontam = 13,
        FailPacking = 14,
        FailSteriliser = 15,
        LoadTrolley = 16,
        Loaded = 17,
        Unloaded = 18
    }
}
