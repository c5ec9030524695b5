using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Logistics;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels {
    /// <summary>
    /// ViewModel that represents an instance of the Vehicle Check Management data view.
    /// </summary>
    [Export(typeof(IVehicleCheckManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class VehicleCheckManagementViewModel : SearchResultsViewModel<VehicleCheckSettingFilterDTO, VehicleCheckSettingHeaderDTO>, IVehicleCheckManagementViewModel {
        #region Constructors & Destructor
        /// <summary>
        /// Constructor with import for required services.
        /// </summary>
        [ImportingConstructor]
        public VehicleCheckManagementViewModel(ILookupsDataService dataService) {
            // Filter is the only command without a CanExecute, so it is never disabled by
            // permission or selection.
            _dataService = dataService;
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);
        }
        #endregion

        #region Visual Properties
        /// <summary>
        /// Gets the view title.
        /// </summary>
        public override string Title => "Vehicle Check Management";
        #endregion

        #region ViewModel Properties
        /// <summary>
        /// Gets the command for filtering items.
        /// </summary>
        public ICommand FilterCommand => _filterCommand;
        /// <summary>
        /// Gets the command for adding items.
        /// </summary>
        public ICommand AddCommand => _addCommand;
        /// <summary>
        /// Gets the command for editing items.
        /// </summary>
        public ICommand EditCommand => _editCommand;
        /// <summary>
        /// Gets the command for duplicating the selected item.
        /// </summary>
        public ICommand DuplicateCommand => _duplicateCommand;
        /// <summary>
        /// Gets and sets the selected vehicle check type.
        /// </summary>
        public LookupHeaderDTO SelectedVehicleCheckType {
            get { return _selectedVehicleCheckType; }
            set {
                // The property change is raised only on a real change, but the search below runs
                // on every assignment, so setting the same type again still refreshes the results.
                if (_selectedVehicleCheckType != value) {
                    _selectedVehicleCheckType = value;
                    RaisePropertyChanged(() => SelectedVehicleCheckType);
                }
                // A null selection leaves the filter on the previous type id and skips the search,
                // so the grid keeps the last type's results.
                if (_selectedVehicleCheckType != null) {
                    Filter.VehicleCheckTypeId = _selectedVehicleCheckType.Id;
                    Search();
                }
                // Add, Duplicate and Edit depend on the selected type, so all must be requeried here.
                _addCommand.RaiseCanExecuteChanged();
                _duplicateCommand.RaiseCanExecuteChanged();
                _editCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Gets the list of vehicle check types.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> VehicleCheckTypes {
            get { return _vehicleCheckTypes; }
            set {
                if (_vehicleCheckTypes != value) {
                    _vehicleCheckTypes = value;
                    RaisePropertyChanged(() => VehicleCheckTypes);
                }
            }
        }

        /// <summary>
        /// Gets the items in search results that are route starts
        /// </summary>
        public virtual ObservableCollection<VehicleCheckSettingHeaderDTO> StartRouteChecks {
            get {
                // The split lists are new collections built on each read, not live views of
                // Results; they only refresh when AfterResultsSet raises their change
                // notifications. A null Results yields null for both.
                return Results == null ? Results :
                    new ObservableCollection<VehicleCheckSettingHeaderDTO>(
                        Results.Where(x => x.PositionType == VehicleCheckPositionTypeEnum.StartRoute));
            }
        }

        /// <summary>
        /// Gets the items in search results that are route ends
        /// </summary>
        public virtual ObservableCollection<VehicleCheckSettingHeaderDTO> EndRouteChecks {
            get {
                return Results == null ? Results :
                    new ObservableCollection<VehicleCheckSettingHeaderDTO>(
                        Results.Where(x => x.PositionType == VehicleCheckPositionTypeEnum.EndRoute));
            }
        }
        #endregion

        #region Implementation
        private void FilterItem() => NavigateToView("PopupRegion", "VehicleCheckFilterView", null, Filter);
        /// <summary>
        /// Adding needs a selected type because its id and description are passed to the add/edit
        /// popup.
        /// </summary>
        private bool CanAddItem() => AuthorizationService.HasPermission(PermissionEnum.VehicleCheckSettingAdd) &&
            SelectedVehicleCheckType != null;
        private void AddItem() {
            if (!CanAddItem()) {
                throw new InvalidOperationException();
            }
            UriQuery query = new UriQuery();
            // The popup receives the type id and description as query values; it is not given the
            // type object itself.
            query.Add("AdditionalId", SelectedVehicleCheckType.Id.ToString());
            query.Add("AdditionalInfo", SelectedVehicleCheckType.Description);
            NavigateToView("PopupRegion", "VehicleCheckAddEditView", query, null);
        }

        /// <summary>
        /// Only active settings can be edited, so an inactive one has to be activated first.
        /// </summary>
        private bool CanEditItem() => SelectedResult != null && SelectedResult.IsActive &&
            SelectedVehicleCheckType != null &&
            AuthorizationService.HasPermission(PermissionEnum.VehicleCheckSettingEdit);

        private void EditItem() {
            if (!CanEditItem()) {
                throw new InvalidOperationException();
            }
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            // CanEditItem requires a selected type, so SelectedVehicleCheckType is set here.
            query.Add("AdditionalId", SelectedVehicleCheckType.Id.ToString());
            NavigateToView("PopupRegion", "VehicleCheckAddEditView", query, null);
        }
        /// <summary>
        /// Duplicate copies the selected type, so it shares the Add permission rather than having
        /// its own.
        /// </summary>
        private bool CanDuplicate() => AuthorizationService.HasPermission(PermissionEnum.VehicleCheckSettingAdd) &&
            SelectedVehicleCheckType != null;
        private void Duplicate() {
            if (!CanDuplicate()) {
                throw new InvalidOperationException();
            }
            string toastTitle = string.Format("Duplicate {0}", SelectedVehicleCheckType.Description);
            RaiseQuickTextRequest(toastTitle,
                new QuickTextDTO {
                    UserPrompt = "Please enter the new Vehicle Check Type name",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty,
                    IsTextOptional = false
                }, (confirmed, content) => {
                    // A cancelled prompt does nothing; the text is required and limited to 50
                    // characters by the prompt itself.
                    if (confirmed) {
                        string newName = content.QuickText.Trim();

                        // The name check is case-sensitive and exact against the loaded list, so
                        // "Van" and "van" are treated as different names.
                        LookupHeaderDTO existingLookup = VehicleCheckTypes.FirstOrDefault(x => x.Description == newName);

                        if (existingLookup != null) {
                            string message = string.Format("There is already a record named {0}", existingLookup.Description);
                            RaiseNotificationRequest("Duplicate Name", message);
                            return;
                        }

                        // The request sends the untrimmed text while the duplicate check used the
                        // trimmed name, so "Van " passes the check as "Van" but is sent with the
                        // trailing space.
                        DataService.DispatchRequest<VehicleCheckTypeDuplicateRequest, VehicleCheckTypeDuplicateResponse>(
                            new VehicleCheckTypeDuplicateRequest { OriginalVehicleCheckTypeId = SelectedVehicleCheckType.Id, NewVehicleCheckTypeDescription = content.QuickText },
                            response => {
                                string notificationMessage = string.Format("{0} has been added", response.Entity.Description);
                                // The new type is added and selected only after the user dismisses
                                // the notification; selecting it sets the filter and runs a search
                                // for the copy.
                                RaiseNotificationRequest("Vehicle Check Added", notificationMessage, () => {
                                    VehicleCheckTypes.Add(response.Entity);
                                    SelectedVehicleCheckType = response.Entity;
                                    // Both client caches hold vehicle check types, so they are
                                    // cleared to make other screens load the new type.
                                    DataService.Invalidate("LookupsClient");
                                    DataService.Invalidate("SiteSettingsClient");
                                });
                            });
                    }
                });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Determines if the vehicle check setting currently selected can be deactivated.
        /// </summary>
        protected override bool CanDeactivate() => SelectedResult != null && SelectedResult.IsActive &&
            AuthorizationService.HasPermission(PermissionEnum.VehicleCheckSettingDeactivate);

        /// <summary>
        /// Dispatches the request for deactivating the selected vehicle check setting.
        /// </summary>
        protected override void DispatchDeactivateRequest() {
            DataService.DispatchRequest<RemoveVehicleCheckSettingRequest, EmptyResponse>(
                new RemoveVehicleCheckSettingRequest { EntityId = SelectedResult.Id },
                response => OnDispatchedDeactivateRequest(response));
        }

        /// <summary>
        /// Determines if the vehicle check setting currently selected can be activated.
        /// </summary>
        protected override bool CanActivate() => SelectedResult != null && !SelectedResult.IsActive &&
            AuthorizationService.HasPermission(PermissionEnum.VehicleCheckSettingDeactivate);

        /// <summary>
        /// Dispatches the request for activating the selected vehicle check setting.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback) {
            // Activation returns through the callback supplied by the base class, while
            // deactivation goes through OnDispatchedDeactivateRequest.
            DataService.DispatchRequest<RecoverVehicleCheckSettingRequest, EmptyResponse>(new RecoverVehicleCheckSettingRequest { EntityId = SelectedResult.Id }, response => callback(response));
        }
        /// <summary>
        /// Determines if the search should be performed initially.
        /// </summary>
        /// <value>Returns <c>false</c>.</value>
        public override bool PerformInitialSearch => false;
        /// <summary>
        /// Initialises the data required by the view.
        /// </summary>
        protected override void InitViewData() {
            base.InitViewData();
            // Results are not searched on load; the search first runs when the default type is
            // selected here, which sets the type id on the filter.
            _dataService.GetVehicleCheckTypes(list => {
                VehicleCheckTypes = new ObservableCollection<LookupHeaderDTO>(list);
                LookupHeaderDTO defaultRecord = list.FirstOrDefault(x => x.IsDefault);
                // With no default type nothing is selected, so the grid stays empty and Add and
                // Duplicate stay disabled until the user picks a type.
                if (defaultRecord != null) {
                    SelectedVehicleCheckType = defaultRecord;
                }
            }, false);
        }
        /// <summary>
        /// Called when the view is navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback) {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Creates the default filter.
        /// </summary>
        protected override void CreateDefaultFilter(Action<VehicleCheckSettingFilterDTO> callback) {
            base.CreateDefaultFilter(callback);
            // This runs after the base filter is created, so the site location overrides whatever
            // default the base set.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
        }

        /// <summary>
        /// Gets whether to stop CLient based caching of results and data and perform a search each time.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView => true;

        /// <summary>
        /// Actions to perform after the selected result has changed.
        /// </summary>
        protected override void OnSelectedResultChanged() {
            base.OnSelectedResultChanged();
            // Edit depends on the selected result being active, so it must be requeried whenever
            // the selection changes.
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches the request to perform a search.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<VehicleCheckSettingHeaderDTO>> callback) {
            DataService.DispatchRequest<SearchVehicleCheckSettingRequest, VehicleCheckSettingSearchResponse>(
                new SearchVehicleCheckSettingRequest { EntityFilter = Filter },
                callback);
        }

        /// <summary>
        /// Perform tasks after setting results (mainly the ObservableCollection)
        /// </summary>
        protected override void AfterResultsSet() {
            base.AfterResultsSet();
            // StartRouteChecks and EndRouteChecks are computed from Results, so they must be
            // notified after Results changes or the two lists stay stale.
            RaisePropertyChanged(() => StartRouteChecks);
            RaisePropertyChanged(() => EndRouteChecks);
        }
        #endregion

        #region I-Var declarations
        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _duplicateCommand;
        private LookupHeaderDTO _selectedVehicleCheckType;
        private ObservableCollection<LookupHeaderDTO> _vehicleCheckTypes;
        #endregion
    }
}
