namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The same number means different things: 5 is a flat 5 under Fixed but 5% under Percent.
    /// </summary>
    public enum CostAdjustmentTypeEnum
    {
        /// <summary>
        /// Fixed value based linear adjustments
        /// </summary>
        Fixed = 0,

        /// <summary>
        /// Percentage based linear adjustments
        /// </summary>
        Percent = 1
    }
}
