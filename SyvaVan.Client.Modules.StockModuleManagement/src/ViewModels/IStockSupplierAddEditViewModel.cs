using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock supplier add edit screen, as its view imports it.
    /// </summary>
    public interface IStockSupplierAddEditViewModel : IAddEditViewModel<StockSupplierFullDTO>
    {
    }
}
