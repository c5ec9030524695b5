using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The stock module settings edit screen, as its view imports it.
    /// </summary>
    public interface IStockModuleSettingsEditViewModel : IAddEditViewModel<SiteSettingsUpdateDTO>
    {
    }
}
