using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// The stock transfer stock item screen, as its view imports it.
    /// </summary>
    public interface IStockTransferStockItemViewModel : IAddEditViewModel<TransferStockItemDTO>
    {
    }
}
