namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Each date ordering comes as a pair, newest first and oldest first, for both dates.
    /// </summary>
    public enum DisplayOrderEnum
    {
        Description = 0,
        Code = 1,
        UserCode = 2,
        DateNewestFirst = 3,
        DateOldestFirst = 4,
        SecondDateNewestFirst = 5,
        SecondDateOldestFirst = 6
    }
}
