using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockItemFullDTO.
    /// </summary>
    public class StockItemFullDTO : StockItemDTO
    {
        /// <summary>Shelf Life</summary>
        public int ShelfLife { get; set; }
    }
}
