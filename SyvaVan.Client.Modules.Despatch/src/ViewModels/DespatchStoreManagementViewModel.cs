using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// View model for the management of despatch store locations
    /// </summary>
    [Export(typeof(IDespatchStoreManagementViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class DespatchStoreManagementViewModel :
        SearchResultsViewModel<DespatchStoreLocationFilterDTO, DespatchStoreLocationHeaderDTO>,
        IDespatchStoreManagementViewModel
    {
        #region private members
        /// <summary>
        /// Private variable holding the packs
        /// </summary>
        private ObservableCollection<PackCoreDetailDTO> _packs;

        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _printBarcodeNameCommand;
        private readonly DelegateCommand _printBarcodeCodeCommand;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the DespatchStoreManagementViewModel class
        /// </summary>
        [ImportingConstructor]
        public DespatchStoreManagementViewModel()
        {
            // Filtering is always available because it only opens the filter popup, and so it is
            // given no can-execute check.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            // Both print commands share one guard, so they are always enabled or disabled together
            // according to whether there are results.
            _printBarcodeNameCommand = new DelegateCommand(PrintBarcodeName, CanPrintBarcode);
            _printBarcodeCodeCommand = new DelegateCommand(PrintBarcodeCode, CanPrintBarcode);
        }
        #endregion

        #region view model properties

        /// <summary>
        /// Gets the title of the view
        /// </summary>
        public override string Title
        {
            get { return "Store Location Management"; }
        }

        /// <summary>
        /// Gets the filter command
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Gets the add command
        /// </summary>
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        /// Gets the edit command
        /// </summary>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// Gets the command to print barcodes ordered by description
        /// </summary>
        public ICommand PrintBarcodeNameCommand
        {
            get { return _printBarcodeNameCommand; }
        }

        /// <summary>
        /// Gets the command to print barcodes ordered by code
        /// </summary>
        public ICommand PrintBarcodeCodeCommand
        {
            get { return _printBarcodeCodeCommand; }
        }

        private void FilterItem()
        {
            // The current filter object is passed to the popup, so edits there change this view's
            // filter directly rather than a copy.
            NavigateToView("PopupRegion", "DespatchStoreFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.Despatch_AddDespatchStoreLocation);
        }

        private void AddItem()
        {
            if (!CanAddItem())
            {
                // Each action checks its own guard again, so a command invoked while its state is
                // out of date fails at once instead of acting on an invalid selection or without
                // permission.
                throw new InvalidOperationException();
            }
            
            NavigateToView("PopupRegion", "DespatchStoreAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            // Only active locations can be edited; an inactive one has to be reactivated before
            // anything else can change.
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.Despatch_EditDespatchStoreLocation);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }
            // Passing an id in the query makes the shared add/edit view open in edit mode, while
            // leaving it out makes the view add a new record.
            var query = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            NavigateToView("PopupRegion", "DespatchStoreAddEditView", query, null);
        }

        /// <summary>
        /// Whether we can deactive the selected item via the base deactivate command
        /// </summary>
        /// <returns>Whether we can deactivate</returns>
        protected override bool CanDeactivate()
        {
            // A location can be deactivated only while it holds no packs, so packs are never left
            // at an inactive location.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.NumberOfPacks == 0 &&
                   AuthorizationService.HasPermission(PermissionEnum.Despatch_DeleteDespatchStoreLocation);
        }

        /// <summary>
        /// Called when we want to deactivate the selected result
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest<RemoveDespatchStoreLocationRequest, EmptyResponse>(
                new RemoveDespatchStoreLocationRequest
                    {
                        EntityId = SelectedResult.Id
                    }, response => OnDispatchedDeactivateRequest(response));
        }

        /// <summary>
        /// Whether the selected item can be activated
        /// </summary>
        protected override bool CanActivate()
        {
            // Reactivation is guarded by the edit permission, since no separate permission for it
            // is used.
            return SelectedResult != null && !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.Despatch_EditDespatchStoreLocation);
        }

        /// <summary>
        /// Called when the the selected result has to be activated
        /// </summary>
        /// <param name="callback">Callback function</param>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest<RecoverDespatchStoreLocationRequest, EmptyResponse>(
                new RecoverDespatchStoreLocationRequest { EntityId = SelectedResult.Id }, response => callback(response));
        }

        /// <summary>
        /// Whether we can print barcodes
        /// </summary>
        /// <returns>True if there are results</returns>
        private bool CanPrintBarcode()
        {
            return Results != null && Results.Any();
        }

        private void PrintBarcodeName()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }
            GetBarcodesForBarcodeBook("Description");
        }

        private void PrintBarcodeCode()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }
            GetBarcodesForBarcodeBook("Code");
        }

        private void GetBarcodesForBarcodeBook(string orderBy)
        {
            // The barcode request sends the whole current filter rather than the loaded page, so
            // the book can hold more locations than are shown on screen.
            DataService.DispatchRequest<SearchDespatchStoreLocationBarcodeRequest, BarcodeBookSearchResponse>(
            new SearchDespatchStoreLocationBarcodeRequest
            {
                EntityFilter = Filter
            }, response => 
            {
                // The ordering name goes to the report, which does the sorting; the values used
                // are "Description" and "Code".
                var barcodeBook = new ReportBarcodeBookDTO
                {
                    Barcodes = response.Entities.ToList(),
                    OrderBy = orderBy,
                    ReportTitle = "Despatch Store Location"
                };
                NavigateToView("PopupRegion", "BarcodeBookReportView", null, barcodeBook);
            });
        }

        #endregion

        #region View model properties

        /// <summary>
        /// Gets the packs at the currently selected store location
        /// </summary>
        public ObservableCollection<PackCoreDetailDTO> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    RaisePropertyChanged(()=> Packs);
                }
            }
        }
        #endregion

        #region INavigationAware members        
        /// <summary>
        /// Called when navigation to this view model occurs
        /// </summary>
        /// <param name="navigationContext">Contextual informaiton</param>
        /// <param name="callback">Function to call when complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The backing field is set directly, so no notification is raised before the base
            // navigation logic runs.
            _packs = new ObservableCollection<PackCoreDetailDTO>();

            // Permissions may have changed since this view was last used, so the add and edit
            // guards are evaluated again every time the view is shown.
            _addCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Create the default filter
        /// </summary>
        /// <param name="callback">Callback method when the filter has been created</param>
        protected override void CreateDefaultFilter(Action<DespatchStoreLocationFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter => callback(filter));
        }
        #endregion
        
        #region SearchResultsViewModel members
        /// <summary>
        /// Gets whether to refresh when navigating back to this view
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            // Returning true makes the list search again after the add/edit or filter popups
            // close, so saved changes appear without a manual refresh.
            get { return true; }
        }
        
        /// <summary>
        /// Called when the selected result has changed
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // When the selection is cleared, Packs keeps the last location's packs, because only a
            // non-null selection requests a new list.
            if (SelectedResult != null)
            {
                DataService.DispatchRequest<GetPacksAtDespatchStoreLocationRequest, PackCoreDetailListResponse>(
                    new GetPacksAtDespatchStoreLocationRequest
                    {
                        StoreLocationId = SelectedResult.Id
                    },
                    response =>
                        {
                            // The replies to pack requests are applied in whatever order they
                            // arrive, so after quick changes of selection the list can show the
                            // packs of an earlier location.
                            Packs = new ObservableCollection<PackCoreDetailDTO>(response.Entities);
                            RaisePropertyChanged(() => Packs);
                        });
            }

            // Whether a location can be edited depends on the selected row's active state, so the
            // edit guard has to be checked again whenever the selection changes.
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches the request to perform a search
        /// </summary>
        /// <param name="callback">Callback function raised when the search has been completed</param>
        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<DespatchStoreLocationHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchDespatchStoreLocationRequest, DespatchStoreLocationSearchResponse>(
                new SearchDespatchStoreLocationRequest
                    {
                        EntityFilter = Filter
                    }, callback);
        }


        /// <summary>
        /// Called after the results have been set (and possibly reset)
        /// </summary>
        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();

            // The print guards depend only on Results, so they are refreshed here rather than when
            // the selection changes.
            _printBarcodeCodeCommand.RaiseCanExecuteChanged();
            _printBarcodeNameCommand.RaiseCanExecuteChanged();            
        }
        #endregion
    }
}
