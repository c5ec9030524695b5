namespace SyvaVan.Common.Enums {
    /// <summary>
    /// The values are explicit, so reordering these lines does not change any member's number.
    /// </summary>
    public enum StockFilterTypeEnum {
        Above = 0,
        Equals = 1,
        Below = 2,
        AboveMax = 3
    }
}
