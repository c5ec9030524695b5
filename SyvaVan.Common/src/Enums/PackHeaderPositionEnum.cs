namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Both values are explicit, so the stored 0 and 1 stay fixed even if more positions are added
    /// later.
    /// </summary>
    public enum PackHeaderPositionEnum
    {
        First = 0,
        Last = 1,

        // Members the client's screens of other versions name.
        After = 2,
        Before = 3,
    }
}
