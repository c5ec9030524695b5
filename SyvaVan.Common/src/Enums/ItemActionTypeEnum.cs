namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Item = 0 is what an unset item action type holds.
    /// </summary>
    public enum ItemActionTypeEnum
    {
        Item = 0,
        ItemContents = 1,
        DespatchTrolley = 2,

        // Members the client's screens of other versions name.
        Trolley = 3
    }
}
