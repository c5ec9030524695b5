namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// None = 0, so an unset concession status reads as None.
    /// </summary>
    public enum ConcessionStatusEnum
    {
        None = 0,
        Active = 1,
        Expired = 2,

        // Members the client's screens of other versions name.
        All = 3,
        ConcessionAuthorised = 4,
        ConcessionUsed = 5,
        Denied = 6,
        No = 7,
        Normal = 8,
        Passed = 9,
        Pending = 10,
        Yes = 11
    }
}
