namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Enumerates the Application Identifiers used by Telvinix Mercury
    /// </summary>
    public enum GS1SegmentEnum
    {
        /// <summary>
        /// GTIN = 0 is the value of an unset segment.
        /// </summary>
        GTIN = 0,
        ExpiryDate = 1,
        BatchNumber = 2,
        SerialNumber = 3,

        // Members the client's screens of other versions name.
        BatchLotNumber = 4,
        ProductCode = 5
    }
}
