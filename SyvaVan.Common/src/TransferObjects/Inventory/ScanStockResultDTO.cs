using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Represents the result of an autoclave item scan, containing information about the scanned item.
    /// </summary>
    public sealed class ScanStockResultDTO : TransferObject
    {

        public ScanStatusEnum Status { get; set; }
        /// <summary>
        /// May be absent when the scan did not find a stock item.
        /// </summary>
        public StockHeaderDTO Stock { get; set; }
        public string Information { get; set; }
        public string Warning { get; set; }
    }
}
