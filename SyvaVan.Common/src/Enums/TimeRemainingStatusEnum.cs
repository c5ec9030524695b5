namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// ValneNix is 0, so an uninitialised value reads as on track.
    /// </summary>
    public enum TimeRemainingStatusEnum
    {
        ValneNix = 0,
        InJeopardy = 1,
        Overdue = 2,

        // Members the client's screens of other versions name.
        AlmostOut = 3,
        Invalid = 4,
        NotSet = 5,
        OverTime = 6,
        TimeRemaining = 7
    }
}
