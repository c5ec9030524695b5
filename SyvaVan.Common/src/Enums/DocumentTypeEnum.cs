namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Document Types that can be assigned to Site Update files
    /// </summary>
    public enum DocumentTypeEnum
    {
        /// <summary>
        /// Technical Document type
        /// </summary>
        Technical = 0,

        /// <summary>
        /// Instruction Document type
        /// </summary>
        Instruction = 1,

        /// <summary>
        /// Information Document type
        /// </summary>
        Information = 2,

        // Members the client's screens of other versions name.
        Additional = 3,
        Document = 4,
        Documentation = 5,
        IFU = 6,
        Image = 7,
        Item = 8,
        Leaflet = 9,
        Manual = 10,
        Other = 11,
        PDF = 12,
        Pallet = 13,
        Procedure = 14,
        Reference = 15,
        Regulation = 16,
        Sop = 17,
        Spd = 18,
        SteriQRG = 19,
        TechnicalQRG = 20,
        Unsterile = 21,
        Video = 22
    }
}
