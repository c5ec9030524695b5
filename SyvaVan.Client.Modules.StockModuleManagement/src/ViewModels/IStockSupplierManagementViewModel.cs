/*
 * Declares the view-model contract for stock supplier searches, typed by supplier filter and
 * header DTOs, adding edit, add and filter commands.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    public interface IStockSupplierManagementViewModel : ISearchResultsViewModel<StockSupplierFilterDTO, StockSupplierHeaderDTO>
    {
        #region Commands

        /// <summary>
        /// Each command is a read-only property that every implementing view model must supply.
        /// </summary>
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
        ICommand FilterCommand { get; }

        #endregion //Commands
    }
}
