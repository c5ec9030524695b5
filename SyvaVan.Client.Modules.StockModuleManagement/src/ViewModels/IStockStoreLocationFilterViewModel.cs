using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock store location filter screen, as its view imports it.
    /// </summary>
    public interface IStockStoreLocationFilterViewModel : IEditFilterSearchViewModel<StoreLocationFilterDTO>
    {
    }
}
