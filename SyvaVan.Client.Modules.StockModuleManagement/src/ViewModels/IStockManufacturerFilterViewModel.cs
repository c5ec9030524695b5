using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock manufacturer filter screen, as its view imports it.
    /// </summary>
    public interface IStockManufacturerFilterViewModel : IEditFilterSearchViewModel<StockManufacturerFilterDTO>
    {
    }
}
