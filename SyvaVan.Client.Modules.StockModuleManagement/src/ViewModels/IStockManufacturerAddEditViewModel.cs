using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock manufacturer add edit screen, as its view imports it.
    /// </summary>
    public interface IStockManufacturerAddEditViewModel : IAddEditViewModel<StockManufacturerFullDTO>
    {
    }
}
