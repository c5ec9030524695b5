using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock area location add edit screen, as its view imports it.
    /// </summary>
    public interface IStockAreaLocationAddEditViewModel : IAddEditViewModel<StockAreaLocationFullDTO>
    {
    }
}
