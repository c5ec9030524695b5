namespace SyvaVan.Common.Enums
{
    public enum NonConformanceReasonCodeEnum
    {
        /// <summary>
        /// The only reason code defined here. It is pinned to zero, so it is also the value of a
        /// reason code that was never set.
        /// </summary>
        PackNotOnReturnTrolley = 0,

        // Members the client's screens of other versions name.
        ItemsMissingFromTrolley = 1,
    }
}
