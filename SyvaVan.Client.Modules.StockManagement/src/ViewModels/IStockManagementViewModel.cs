/*
 * Main stock screen contract that extends the StockFilterDTO/StockHeaderDTO search results with
 * the commands the view binds to. The commands cover adding and editing stock, assignment,
 * consolidation, suppliers, images, barcode printing and quick filtering.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public interface IStockManagementViewModel : ISearchResultsViewModel<StockFilterDTO, StockHeaderDTO>
    {
        ICommand AddStockCommand { get; }
        ICommand EditStockCommand { get; }
        ICommand CreateSingleCommand { get; }
        ICommand ShowAssignedToCommand { get; }
        ICommand ReplaceAssignedToCommand { get; }
        ICommand ConsolidateStockCommand { get; }
        ICommand ManageSupplierCommand { get; }
        ICommand AssignImageCommand { get; }
        ICommand ManageImageCommand { get; }
        ICommand ViewImageCommand { get; }
        /// <summary>
        /// Barcode printing is offered both singly and in a grouped form.
        /// </summary>
        ICommand PrintBarcodeCommand { get; }
        ICommand PrintBarcodeGroupedCommand { get; }
        /// <summary>
        /// Quick-find filtering has a separate command to clear it.
        /// </summary>
        ICommand QuickFindFilterCommand { get; }
        ICommand ClearQuickFilterCommand { get; }
    }
}
