using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
	/// <summary>
	/// Contract a view binds to for the pick-list issue screen; the nested view-model types are the
	/// concrete ones, so the interface is tied to StockIssuePickListViewModel.
	/// </summary>
	public interface IStockIssuePickListViewModel
	{
        string IssueToLocation { get; set; }
        IInteractionRequest EditQuantityRequest { get; }
        IInteractionRequest AddBatchNoRequest { get; }
        ICommand PickListScanCommand { get; }
        string ScannedCode { get; set; }
        string ScanMessage { get; set; }
        string DisplayScanCode { get; set; }
        bool IsScanFocused { get; set; }
        bool IsBusy { get; set; }
        ICommand PickListLookupCommand { get; }
        StockIssuePickListViewModel.StoreLocationViewModel SelectedIssueStockStoreLocation { get; set; }
        StockIssueFullDTO SelectedIssue { get; set; }
        StockIssuePickListViewModel.IssueStockViewModel SelectedIssueStock { get; set; }
        ICommand EditQuantityCommand { get; }
        ICommand EditStockLocCommand { get; }
        ICommand EditQuantityForSelectedLocationCommand { get; }
        ICommand RemoveStockCommand { get; }
        ObservableCollection<StockIssuePickListViewModel.IssueStockViewModel> IssueStockList { get; set; }
        ObservableCollection<StockIssuePickListViewModel.StoreLocationViewModel> StoreLocationList { get; set; }
        ICommand IssuePickListCommand { get; }
        ObservableCollection<StockIssueFullDTO> IssueList { get; set; }
        ICommand TogglePrimaryAlternateLocCommand { get; }
        ICommand ChangeIssueToLocationCommand { get; }
        ICommand AddStockCommand { get; }
        ICommand CloseCommand { get; }
        /// <summary>
        /// Raised after every pick-list scan result, valid or not, so the view can react, such as
        /// clearing the scan box.
        /// </summary>
        InteractionRequest<Notification> ScannedCodeValidated { get; }
        IInteractionRequest ErrorRequest { get; }
    }
}
