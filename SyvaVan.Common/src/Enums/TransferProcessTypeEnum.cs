namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// None is 0, meaning no transfer action when the value is unset.
    /// </summary>
    public enum TransferProcessTypeEnum
    {
        None = 0,
        LeavePending = 1,
        Cancel = 2,
        ReturnToSSD = 3,
        TransportReturnToSSD = 4,

        // Members the client's screens of other versions name.
        ConfirmTransfer = 5,
        LeaveForDespatch = 6,
        New = 7
    }
}
