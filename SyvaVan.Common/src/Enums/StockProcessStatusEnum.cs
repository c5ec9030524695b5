/*
 * Lists stock process events, with explicit values from 0 to 17.
 */
namespace SyvaVan.Common.Enums {
    public enum StockProcessStatusEnum {
        StockReceived = 0,
        StockQuantityChanged = 1,
        StockRemoved = 2,
        StockTransferred = 3,

        StockTransferIn = 4,

        StockIssued = 5,
        StockIssuedExipred = 6,
        StockRejected = 7,
        StockAddedToPickListExpired = 8,

        // Members the client's screens of other versions name.
        ExpiredPickList = 9,
        /// <summary>
        /// Issued and the names after it have their own values, so Issued (10) does not equal
        /// StockIssued (5).
        /// </summary>
        Issued = 10,
        IssuedExpiredStock = 11,
        QuantityChange = 12,
        ReceiveRejected = 13,
        Received = 14,
        Removed = 15,
        TransferIn = 16,
        Transferred = 17
    }
}
