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
        Ignore = 4
    }
}
