using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the StockSearchResultView binds to.
    /// </summary>
    public interface IStockSearchResultViewModel : ISearchResultsViewModel<StockFilterDTO, StockHeaderDTO>
    {
    }
}
