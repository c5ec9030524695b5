/*
 * Declares the members a stock-issue pick list screen binds to: commands for quantity, location
 * and stock edits, scanning and issuing; the selected issue, stock line and store location; and
 * observable lists of issues, stock lines and store locations. Several members use types nested in
 * StockIssuePickListViewModel, which ties this interface to that class. Interaction requests carry
 * the quantity-edit, batch-number and scan-validation prompts to the view.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the StockIssuePickListViewModel.
    /// </summary>
    public interface IStockIssuePickListViewModel
    {
        ICommand EditQuantityCommand { get; }

        ICommand TogglePrimaryAlternateLocCommand { get; }

        ICommand ChangeIssueToLocationCommand { get; }

        ICommand AddStockCommand { get; }

        ICommand EditStockLocCommand { get; }

        ICommand RemoveStockCommand { get; }

        ICommand IssuePickListCommand { get; }

        string IssueToLocation { get; set; }
        IInteractionRequest EditQuantityRequest { get; }
        IInteractionRequest AddBatchNoRequest { get; }
        ICommand PickListScanCommand { get; }
        /// <summary>
        /// ScannedCode, ScanMessage, DisplayScanCode and IsScanFocused are settable, so a view can
        /// write scan text and focus state back through binding.
        /// </summary>
        string ScannedCode { get; set; }
        string ScanMessage { get; set; }
        string DisplayScanCode { get; set; }
        bool IsScanFocused { get; set; }
        ICommand PickListLookupCommand { get; }
        StockIssuePickListViewModel.StoreLocationViewModel SelectedIssueStockStoreLocation { get; set; }
        StockIssueFullDTO SelectedIssue { get; set; }
        StockIssuePickListViewModel.IssueStockViewModel SelectedIssueStock { get; set; }
        ICommand EditQuantityForSelectedLocationCommand { get; }
        /// <summary>
        /// These collections are settable as well as observable. Adding or removing items raises
        /// collection change events for bound views, while replacing a whole list needs a property
        /// change notice for those views to see it.
        /// </summary>
        ObservableCollection<StockIssuePickListViewModel.IssueStockViewModel> IssueStockList { get; set; }
        ObservableCollection<StockIssuePickListViewModel.StoreLocationViewModel> StoreLocationList { get; set; }
        ObservableCollection<StockIssueFullDTO> IssueList { get; set; }
        ICommand CloseCommand { get; }
        InteractionRequest<Notification> ScannedCodeValidated { get; }
    }
}
