namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// LoadOnly = 0, so an unset area mode reads as load only.
    /// </summary>
    public enum AutoclaveAreaModeEnum
    {
        LoadOnly = 0,
        UnloadOnly = 1,
        LoadAndUnload = 2,

        // Members the client's screens of other versions name.
        Load = 3,
        Unload = 4
    }
}
