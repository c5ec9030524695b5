/*
 * Washer process actions with explicit numbers; None is zero and so the default value. Editing a
 * number changes which action an integer already stored means.
 */
namespace SyvaVan.Common.Enums
{
    public enum WasherProcessTypeEnum
    {
        None = 0,
        LeaveLoad = 1,
        LeaveLoadEmpty = 2,
        CancelLoad = 3,
        CancelUnload = 4,
        FinishLoad = 5,
        FinishLoadWithAutomaticUnload = 6,
        Unload = 7,
        FailLoad = 8,
        AddPacksFromCart = 9,
        AddPacksFromFailedLoad = 10,
        AddPacksFromInvoice = 11,
        AddPacksFromTrolley = 12,

        // Members the client's screens of other versions name.
        AddFailedLoad = 13,
        CartLoadedOnWasher = 14,
        EmptyOutOfLoop = 15,
        EndLoad = 16,
        Failed = 17,
        FinishAndStart = 18,
        Load = 19,
        /// <summary>
        /// NotSet is 20, not zero, so a default value reads as None, not NotSet.
        /// </summary>
        NotSet = 20,
        OutOfLoop = 21,
        PauseLoad = 22,
        ProcessFailed = 23
    }
}
