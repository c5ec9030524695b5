using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of ScanStockItemResultDTO.
    /// </summary>
    public sealed class ScanStockItemResultDTO : TransferObject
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
        /// Scanned stock
        /// </summary>
        public StockItemHeaderDTO StockItem { get; set; }
    }
}
