namespace SyvaVan.Common.Enums {
    /// <summary>
    /// The numbers follow declaration order, so Code is 0 and is the default value.
    /// </summary>
    public enum StockPrintCodeEnum {
        Code,
        ProductCode,
        GS1Code
    }
}
