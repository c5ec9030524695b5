namespace SyvaVan.Common.Enums {
    /// <summary>
    /// PickingReady is 0, which makes it the value of an unset status.
    /// </summary>
    public enum StockIssueStatusEnum {
        PickingReady = 0,
        PickingInProgress = 1,

        Issued = 2,
        Cancelled = 3,

        // Members the client's screens of other versions name.
        Dispatched = 4,
        New = 5,
        Pending = 6,
        Processed = 7
    }
}
