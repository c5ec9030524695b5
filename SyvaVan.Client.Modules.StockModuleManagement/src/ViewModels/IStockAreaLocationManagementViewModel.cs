/*
 * Contract for the stock area location search screen. It inherits filtered search results typed by
 * StockAreaLocationFilterDTO and StockAreaLocationHeaderDTO, and adds commands to edit, add,
 * filter, and create from a transfer point or theatre.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    public interface IStockAreaLocationManagementViewModel : ISearchResultsViewModel<StockAreaLocationFilterDTO, StockAreaLocationHeaderDTO> 
    {
        ICommand EditCommand { get; } 
        ICommand AddCommand { get; }
        ICommand FilterCommand { get; }
        ICommand CreateFromTransferPointCommand { get; }
        ICommand CreateFromTheatreCommand { get; }
    }
}
