namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// None (0) and Ignore (4) are separate values, so a check for one does not cover the other.
    /// </summary>
    public enum BarcodeTypeEnum
    {
        None = 0,
        LinearBarcode = 1,
        DataMatrix = 2,
        Combined = 3,
        Ignore = 4,

        // Members the client's screens of other versions name.
        Barcode = 5,
        Barcode1D = 6,
        Barcode2D = 7,
        Code128 = 8,
        Linear = 9,
        Qr = 10
    }
}
