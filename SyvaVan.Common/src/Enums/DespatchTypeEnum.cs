namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// DefaultLocation = 0 is what an unset despatch type holds.
    /// </summary>
    public enum DespatchTypeEnum
    {
        DefaultLocation = 0,
        TransferPoint = 1,
        CostCentre = 2,
        TransferReceive = 3,

        // Members the client's screens of other versions name.
        Default = 4,
        External = 5,
        InternalSpecific = 6,
        ToTransferPoint = 7,
        ToTrolley = 8
    }
}
