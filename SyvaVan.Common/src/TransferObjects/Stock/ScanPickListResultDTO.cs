using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of ScanPickListResultDTO.
    /// </summary>
    public sealed class ScanPickListResultDTO : TransferObject
    {
        /// <summary>
        /// Status <see cref="ScanStatusEnum"/> for more information
        /// </summary>
        public ScanStatusEnum Status { get; set; }

        /// <summary>
        /// Warning message
        /// </summary>
        public string Warning { get; set; }

        /// <summary>
        /// Scanned picklist
        /// </summary>
        public StockIssueFullDTO Issue { get; set; }
    }
}
