namespace SyvaVan.Common.TransferObjects.Inventory
{
    // NOTE: Refer to TOMSCodeParsingModelMap for a list of example TOMS codes with valid and invalid tags.
    public class TOMSCodeDTO
    {
        /// <summary>
        /// All fields are strings because they hold raw parts of the parsed code.
        /// </summary>
        public bool IsValid { get; set; }

        public string TOMSCode { get; set; }

        public string SiteCode { get; set; }

        public string ExpiryDate { get; set; }

        public string UniqueCode { get; set; }

        public string LotNumber { get; set; }

        /// <summary>
        /// GIAICode holds the GIAI tag taken from TOMSCode.
        /// </summary>
        public string GIAICode { get; set; }
    }
}
