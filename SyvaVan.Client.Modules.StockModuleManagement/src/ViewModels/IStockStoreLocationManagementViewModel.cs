/*
 * Declares the view-model contract for store location searches, binding the inherited search
 * contract to location filter and header DTOs.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    public interface IStockStoreLocationManagementViewModel : ISearchResultsViewModel<StoreLocationFilterDTO, StoreLocationHeaderDTO>
    {
        #region Commands

        /// <summary>
        /// The edit, add and filter commands are get-only, so views can read them but never replace
        /// them.
        /// </summary>
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
        ICommand FilterCommand { get; }

        #endregion //Commands
    }
}
