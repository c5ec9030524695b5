namespace SyvaVan.Common.Enums {
    /// <summary>
    /// The values are explicit, 0 to 8. Use 9 for any new member rather than reusing a number.
    /// </summary>
    public enum StockProcessStatusEnum {
        StockReceived = 0,
        StockQuantityChanged = 1,
        StockRemoved = 2,
        StockTransferred = 3,

        StockTransferIn = 4,

        StockIssued = 5,
        StockIssuedExipred = 6,
        StockRejected = 7,
        StockAddedToPickListExpired = 8
    }
}
