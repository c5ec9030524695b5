/*
 * Search results screen for the offsite store locations of a single transfer point, whose id and
 * name arrive as the navigation parameters "id" and "TPName". The transfer point id is kept in a
 * field and used in three places: it is written into the default filter, passed to the add/edit
 * popup, and combined with the selected location to load the packs stored there whenever the
 * selection changes. Filter, add, edit and two barcode-book commands open views in "PopupRegion",
 * while deactivate and activate send remove and recover requests. Each command's can-execute
 * result is re-evaluated only at the points where this class raises it: on navigation, on
 * selection change and after results are set.
 */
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
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferStoreManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TransferStoreManagementViewModel
        : SearchResultsViewModel<OffsiteStoreLocationFilterDTO, OffsiteStoreLocationHeaderDTO>,
            ITransferStoreManagementViewModel
    {
        /// <summary>
        /// Set on each navigation from the "id" parameter; it scopes the filter, the add/edit popup
        /// and the pack lookup.
        /// </summary>
        private Guid _transferPointId;

        private string _transferPointName;

        /// <summary>
        /// Packs stored at the selected location, replaced whenever a non-null row is selected.
        /// </summary>
        private ObservableCollection<OffsiteReceivedDTO> _packs;

        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _printBarcodeNameCommand;
        private DelegateCommand _printBarcodeCodeCommand;

        /// <summary>
        /// The filter command has no can-execute predicate, so it is always enabled; both print
        /// commands share CanPrintBarcode.
        /// </summary>
        [ImportingConstructor]
        public TransferStoreManagementViewModel()
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _printBarcodeNameCommand = new DelegateCommand(PrintBarcodeName, CanPrintBarcode);
            _printBarcodeCodeCommand = new DelegateCommand(PrintBarcodeCode, CanPrintBarcode);
        }

        public override string Title
        {
            get { return "Store Location Management"; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand PrintBarcodeNameCommand
        {
            get { return _printBarcodeNameCommand; }
        }

        public ICommand PrintBarcodeCodeCommand
        {
            get { return _printBarcodeCodeCommand; }
        }

        private void FilterItem()
        {
            // The current Filter object is passed as a navigation parameter rather than as query
            // text.
            NavigateToView(
                "PopupRegion",
                "TransferStoreFilterView",
                query: null,
                parameter: Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TransferStoreLocationAdd);
        }

        private void AddItem()
        {
            // A direct call without the Add permission throws, even though a bound button would
            // already be disabled by CanAddItem.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            // TransferPointId is sent as text; the add/edit view parses it with Guid.Parse and
            // assigns it to new models.
            parameters.Add("TransferPointId", _transferPointId.ToString());

            NavigateToView("PopupRegion", "TransferStoreAddEditView", parameters);
        }

        private bool CanEditItem()
        {
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TransferStoreLocationEdit);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            // The selected row's id identifies the location to edit; TransferPointId is sent as
            // well, so the add/edit view reads it the same way in both modes.
            parameters.Add("id", SelectedResult.Id.ToString());
            parameters.Add("TransferPointId", _transferPointId.ToString());

            NavigateToView("PopupRegion", "TransferStoreAddEditView", parameters);
        }

        protected override bool CanDeactivate()
        {
            // A location can be removed only when it holds no packs; for example, an active row
            // with NumberOfPacks of 3 returns false even for a user with the Remove permission.
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   SelectedResult.NumberOfPacks == 0 &&
                   AuthorizationService.HasPermission(PermissionEnum.TransferStoreLocationRemove);
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService
                .DispatchRequest<RemoveOffsiteStoreLocationRequest, EmptyResponse>(
                    new RemoveOffsiteStoreLocationRequest { EntityId = SelectedResult.Id },
                    response => OnDispatchedDeactivateRequest(response));
        }

        protected override bool CanActivate()
        {
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TransferStoreLocationEdit);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService
                .DispatchRequest<RecoverOffsiteStoreLocationRequest, EmptyResponse>(
                    new RecoverOffsiteStoreLocationRequest { EntityId = SelectedResult.Id },
                    response => callback.Invoke(response));
        }

        private bool CanPrintBarcode()
        {
            // Returns false when Results is null or empty, so printing needs at least one listed
            // location.
            return Results != null && Results.Any();
        }

        private void PrintBarcodeName()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }

            // The string sets the OrderBy of the barcode book; PrintBarcodeCode passes "Code"
            // instead.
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
            DataService
                .DispatchRequest<SearchOffsiteStoreLocationBarcodeRequest, BarcodeBookSearchResponse>(
                    new SearchOffsiteStoreLocationBarcodeRequest { EntityFilter = Filter },
                    response =>
                    {
                        var model = new ReportBarcodeBookDTO
                        {
                            Barcodes = response.Entities.ToList(),
                            OrderBy = orderBy,
                            ReportTitle = "Store Location"
                        };

                        NavigateToView("PopupRegion", "BarcodeBookReportView", query: null, parameter: model);
                    });
        }

        public string StoreLocationGroupHeader
        {
            get { return _transferPointName; }
        }

        public ObservableCollection<OffsiteReceivedDTO> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    RaisePropertyChanged(() => Packs);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _transferPointId = Guid.Empty;
            // The field is assigned directly, so no Packs notification is raised here.
            _packs = new ObservableCollection<OffsiteReceivedDTO>();

            _transferPointId = GetIdFromContextParameter("id");
            // For example, a TPName of "North Yard" gives the header "Store Locations At North
            // Yard".
            _transferPointName = "Store Locations At " + GetValueFromContext("TPName");

            // Add and edit availability is re-evaluated for the new context, and the header
            // binding is refreshed, before the base navigation runs.
            _addCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => StoreLocationGroupHeader);

            // The fields are set before this call, so CreateDefaultFilter sees the new transfer
            // point id if it runs here.
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<OffsiteStoreLocationFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // Stamps the transfer point id onto whatever filter the base produces, so every
                // default search stays within this transfer point.
                filter.TransferPointId = _transferPointId;
                callback.Invoke(filter);
            });
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // When the selection is cleared, no request is sent and Packs keeps its previous
            // contents.
            if (SelectedResult != null)
            {
                // Packs are looked up by both the store location and the transfer point.
                OffsiteReceivedFilterDTO filter = new OffsiteReceivedFilterDTO
                {
                    StoreLocationId = SelectedResult.Id,
                    TransferPointId = _transferPointId,
                };

                DataService
                    .DispatchRequest<SearchOffsiteReceivedRequest, OffsiteReceivedSearchResponse>(
                        new SearchOffsiteReceivedRequest { EntityFilter = filter },
                        response =>
                        {
                            Packs = new ObservableCollection<OffsiteReceivedDTO>(response.Entities);
                            RaisePropertyChanged(() => Packs);
                        }
                    );
            }

            // Runs whether or not a row is selected, because CanEditItem depends on SelectedResult
            // and its IsActive flag.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<OffsiteStoreLocationHeaderDTO>> callback)
        {
            DataService
                .DispatchRequest<SearchOffsiteStoreLocationRequest, OffsiteStoreLocationSearchResponse>(
                    new SearchOffsiteStoreLocationRequest { EntityFilter = Filter },
                    callback);
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();

            // Both print commands depend on Results, so they are re-evaluated once new results are
            // in place.
            _printBarcodeCodeCommand.RaiseCanExecuteChanged();
            _printBarcodeNameCommand.RaiseCanExecuteChanged();
        }
    }
}
