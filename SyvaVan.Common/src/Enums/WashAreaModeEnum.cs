namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// LoadOnly is 0 and is the default; LoadWithAutomaticUnload pairs with
    /// WasherProcessTypeEnum.FinishLoadWithAutomaticUnload.
    /// </summary>
    public enum WashAreaModeEnum
    {
        LoadOnly = 0,
        UnloadOnly = 1,
        LoadAndUnload = 2,
        LoadWithAutomaticUnload = 3,

        // Members the client's screens of other versions name.
        Both = 4,
        Decontamination = 5,
        Load = 6,
        Manual = 7,
        Unload = 8
    }
}
