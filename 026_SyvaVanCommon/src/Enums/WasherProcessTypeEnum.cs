namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// None is 0, meaning no process action; the AddPacksFrom values 9 to 12 name the source the
    /// packs come from.
    /// </summary>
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
        AddPacksFromTrolley = 12
    }
}
