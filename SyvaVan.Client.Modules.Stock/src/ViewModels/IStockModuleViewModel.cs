/*
 * Extends ISearchResultsViewModel, closed over StockInventoryFilterDTO and ReceiveStockSummaryDTO.
 * It adds commands for the stock filter, for setting and clearing a quick find, and for area
 * location, store location, item and manufacturer.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    #region Using Directives

    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Stock;

    #endregion

    public interface IStockModuleViewModel : ISearchResultsViewModel<StockInventoryFilterDTO, ReceiveStockSummaryDTO>
    {
        ICommand StockFilterCommand { get; }

        ICommand QuickFindFilterCommand { get; }

        ICommand ClearQuickFilterCommand { get; }

        ICommand StockAreaLocationCommand { get; }

        ICommand StockStoreLocationCommand { get; }

        ICommand StockItemCommand { get; }

        ICommand StockManufacturerCommand { get; }
    }
}
