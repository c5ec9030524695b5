using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock supplier filter screen, as its view imports it.
    /// </summary>
    public interface IStockSupplierFilterViewModel : IEditFilterSearchViewModel<StockSupplierFilterDTO>
    {
    }
}
