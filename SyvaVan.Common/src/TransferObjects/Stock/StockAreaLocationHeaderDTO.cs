using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockAreaLocationHeaderDTO.
    /// </summary>
    public sealed class StockAreaLocationHeaderDTO : StockAreaLocationDTO
    {
        
    }
}
