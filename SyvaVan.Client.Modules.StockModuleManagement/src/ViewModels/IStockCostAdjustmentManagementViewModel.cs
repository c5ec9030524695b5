/*
 * Declares the view-model contract for stock cost adjustment searches, typed by their filter and
 * header DTOs, and adds one get-only add command.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    public interface IStockCostAdjustmentManagementViewModel : ISearchResultsViewModel<StockCostAdjustmentFilterDTO, StockCostAdjustmentHeaderDTO>
    {
        #region Commands

        ICommand AddCommand { get; }

        #endregion //Commands
    }
}
