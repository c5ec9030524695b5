using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The import c s v stock screen, as its view imports it.
    /// </summary>
    public interface IImportCSVStockViewModel : IAddEditViewModel<ImportCSVStockDTO>
    {
    }
}
