namespace SyvaVan.Common.Enums {
    /// <summary>
    /// The numbers follow declaration order, so StockCode is 0 and is the default value.
    /// </summary>
    public enum StockCodeDisplayEnum {
        StockCode,
        UserCode,
        SerialNumber,

        // Members the client's screens of other versions name.
        Code,
        UniqueCode
    }
}
