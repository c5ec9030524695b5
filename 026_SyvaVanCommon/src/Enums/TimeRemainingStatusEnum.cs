namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// ValneNix is 0, so an uninitialised value reads as on track.
    /// </summary>
    public enum TimeRemainingStatusEnum
    {
        ValneNix = 0,
        InJeopardy = 1,
        Overdue = 2
    }
}
