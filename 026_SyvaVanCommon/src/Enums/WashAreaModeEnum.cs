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
        LoadWithAutomaticUnload = 3
    }
}
