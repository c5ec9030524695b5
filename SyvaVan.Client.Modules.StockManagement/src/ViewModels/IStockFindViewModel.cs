/*
 * Stock search results with StockFilterDTO filters and StockHeaderDTO rows, plus commands for
 * selecting, confirming and searching again.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public interface IStockFindViewModel : ISearchResultsViewModel<StockFilterDTO, StockHeaderDTO>
    {
        ICommand SelectedStockCommand { get; }
        ICommand OKCommand { get; }
        ICommand SearchAgainCommand { get; }
    }
}
