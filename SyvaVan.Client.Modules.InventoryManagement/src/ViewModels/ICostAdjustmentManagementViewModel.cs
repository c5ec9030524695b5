/*
 * Lists cost adjustments through the shared search-results model, filtering with
 * CostAdjustmentFilterDTO, and adds a command to create a new adjustment.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface ICostAdjustmentManagementViewModel :
        ISearchResultsViewModel<CostAdjustmentFilterDTO, CostAdjustmentHeaderDTO>
    {
        ICommand AddCommand { get; }
    }
}
