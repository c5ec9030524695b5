namespace SyvaVan.Common.Enums {
    /// <summary>
    /// The numbers follow declaration order, so Code is 0 and is the default value.
    /// </summary>
    public enum StockPrintCodeEnum {
        Code,
        ProductCode,
        GS1Code,

        // Members the client's screens of other versions name.
        GS1,
        GS1Barcode,
        GS1_Code,
        Product,
        ProductBarcode,
        Product_Code,
        Unique,
        Unique_Code
    }
}
