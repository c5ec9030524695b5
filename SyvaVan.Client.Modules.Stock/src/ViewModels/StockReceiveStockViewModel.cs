/*
 * Runs the receive-stock screen. A scanned or looked-up code is sent to the data service, and a
 * passing result becomes the ReceivedStockItem, whose batch and dates the user fills in. The user
 * then splits the received quantity across store locations and may add rejected quantities keyed
 * by a rejection reason; both kinds of row live together in SelectedStoreLocations. On save, each
 * row becomes one ReceiveStockFullDTO in Models, and the whole list goes out in a single request.
 * Afterwards the screen either publishes the outcome and navigates back or clears itself for the
 * next item. Every property setter raises CanExecuteChanged on the commands whose predicates read
 * that property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Stock.ViewModels {
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive = false tells the Prism region to
    /// discard the view when it is deactivated, so each visit to the screen gets a new instance and
    /// a fresh InitViewData.
    /// </summary>
    [Export(typeof(IStockReceiveStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockReceiveStockViewModel : EditListViewModel<ReceiveStockFullDTO>, IStockReceiveStockViewModel {
        /// <summary>
        /// Module service used here only to load store locations and rejection reasons. Scan,
        /// search and save requests go through the inherited DataService instead.
        /// </summary>
        private readonly IStockDataService _dataService;
        private string _scannedCode;
        private string _scanMessage;
        /// <summary>
        /// Null until a scan result arrives, and reset to null by ClearAnyPreviousSelection so the
        /// view shows no status.
        /// </summary>
        private ScanStatusEnum? _scanStatus;
        private DelegateCommand _scanCommand;
        /// <summary>
        /// Quantity for the next store-location row, kept apart from _rejectStockQuantity, which
        /// feeds rejected rows.
        /// </summary>
        private int _quantity;
        private int _rejectStockQuantity;
        private bool _isScanFocused;
        private DelegateCommand _addStoreLocationCommand;
        private DelegateCommand _addRejectStockCommand;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removeStoreLocationCommand;
        private DelegateCommand _saveAndReceiveNewStockCommand;
        private DelegateCommand _saveOnlyCommand;
        private DelegateCommand _stockItemLookupCommand;
        private DelegateCommand _storeLocationLookUpCommand;
        /// <summary>
        /// Set only when a scan returns Pass. CanSave and CreateReceiveStockItemFullList both read
        /// it, so it must be non-null before saving.
        /// </summary>
        private ReceiveStockItemViewModel _receivedStockItem;
        private ObservableCollection<StoreLocationHeaderDTO> _storeLocationList;
        /// <summary>
        /// One header per distinct store location that already holds receipts of the scanned stock
        /// within the user's stock area.
        /// </summary>
        private ObservableCollection<ReceiveStockHeaderDTO> _existingStoreLocationList;
        /// <summary>
        /// The two selection ids below are kept mutually exclusive by their setters: at most one is
        /// non-empty at a time.
        /// </summary>
        private Guid _selectedStoreLocationId;
        private Guid _selectedExistingLocationId;
        /// <summary>
        /// Allocation rows awaiting save. Rejected rows sit here too, with the rejection reason id
        /// as their Id and IsRejected set.
        /// </summary>
        private ObservableCollection<StoreLocationViewModel> _selectedStoreLocations;
        private StoreLocationViewModel _selectedStoreLocation;
        /// <summary>
        /// Chosen by the save command that was used; OnSaved reads it to decide between navigating
        /// back and clearing for another item.
        /// </summary>
        private bool _onlySave;
        /// <summary>
        /// Becomes true after the first successful save and is never reset in this instance. It is
        /// published on cancel so listeners know whether anything was received.
        /// </summary>
        private bool _received;
        private bool _isRejected;
        private Guid? _rejectionReasonId;
        private ObservableCollection<LookupHeaderDTO> _rejectionReasonList;
        /// <summary>
        /// The Confirmation's Content carries the row's quantity into the dialog and the edited
        /// value back out.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest = new InteractionRequest<Confirmation>();
        /// <summary>
        /// Raised after a scan, a quantity edit and a screen reset, each time alongside setting
        /// IsScanFocused, so the view can react to the finished step.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// The scan and both lookup commands have no CanExecute predicate and are always enabled.
        /// The others are gated by the matching Can* method.
        /// </summary>
        [ImportingConstructor]
        public StockReceiveStockViewModel(IStockDataService dataService)
        {
            _dataService = dataService;

            _scanCommand = new DelegateCommand(GetStockRequest);
            _stockItemLookupCommand = new DelegateCommand(StockItemLookup);
            _storeLocationLookUpCommand = new DelegateCommand(StoreLocationLookup);
            _addStoreLocationCommand = new DelegateCommand(AddStoreLocation, CanAddStoreLocation);
            _addRejectStockCommand = new DelegateCommand(AddRejectStock, CanAddRejectStock);
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeStoreLocationCommand = new DelegateCommand(RemoveStoreLocation, CanRemoveStoreLocation);
            _saveAndReceiveNewStockCommand = new DelegateCommand(SaveAndReceiveNewStock, CanSave);
            _saveOnlyCommand = new DelegateCommand(SaveOnly, CanSave);

            ScannedCodeValidated = new InteractionRequest<Notification>();
        }
        public ICommand StockItemScanCommand {
            get {
                return _scanCommand;
            }
        }

        public ICommand AddStoreLocationCommand {
            get {
                return _addStoreLocationCommand;
            }
        }

        public ICommand AddRejectStockCommand {
            get {
                return _addRejectStockCommand;
            }
        }

        public ICommand RemoveStoreLocationCommand {
            get {
                return _removeStoreLocationCommand;
            }
        }

        public ICommand SaveAndReceiveNewStockCommand {
            get {
                return _saveAndReceiveNewStockCommand;
            }
        }

        public ICommand SaveOnlyCommand {
            get {
                return _saveOnlyCommand;
            }
        }

        public ICommand EditQuantityCommand {
            get {
                return _editQuantityCommand;
            }
        }

        public ICommand StockItemLookupCommand {
            get {
                return _stockItemLookupCommand;
            }
        }

        public ICommand StoreLocationLookUpCommand {
            get {
                return _storeLocationLookUpCommand;
            }
        }

        /// <summary>
        /// True when the current authorization settings supply a stock area location. The same id
        /// filters the existing-location search and the store-location lookup.
        /// </summary>
        public bool IsAreaLocationFound {
            get {
                return AuthorizationService.StockAreaLocationId != null;
            }
        }

        /// <summary>
        /// Recomputed on each read. Its setter and ClearAnyPreviousSelection raise its change
        /// notification explicitly because it has no field of its own.
        /// </summary>
        public bool IsExistingLocationFound {
            get {
                return ExistingStoreLocationList != null && ExistingStoreLocationList.Count() > 0;
            }
        }

        /// <summary>
        /// True only while no allocation or reject rows exist, which locks the scanned stock once
        /// any quantity has been assigned to it.
        /// </summary>
        public bool CanChangeStock {
            get {
                return SelectedStoreLocations == null || SelectedStoreLocations.Count() == 0;
            }
        }

        /// <summary>
        /// Store locations can be chosen only after a scan has produced a stock item with a
        /// non-empty id.
        /// </summary>
        public bool CanChangeStoreLocation {
            get {
                if (ReceivedStockItem != null) {
                    if (ReceivedStockItem.StockItem != Guid.Empty) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }
        /// <summary>
        /// Stores the modified code, not the raw input. The equality check compares the raw value
        /// with that stored result, so the modifier may run again for an unchanged entry.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier can rewrite the code and can flag it for auto-enter.
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    
                    // Auto-enter submits the scan as soon as the text is set, without a separate
                    // command from the view.
                    if (result.IsAutoEnter)
                    {
                        StockItemScanCommand.Execute(null);
                    }

                }
            }
        }

        public ScanStatusEnum? ScanStatus
        {
            get { return _scanStatus; }
            set
            {
                if (_scanStatus != value)
                {
                    _scanStatus = value;
                    RaisePropertyChanged(() => ScanStatus);
                }
            }
        }
        public string ScanMessage
        {
            get { return _scanMessage; }
            set
            {
                if (_scanMessage != value)
                {
                    _scanMessage = value;
                    RaisePropertyChanged(() => ScanMessage);
                }
            }
        }
        /// <summary>
        /// Recomputed on every read rather than cached.
        /// </summary>
        public DateTime CurrentDate
        {
            get { return GetCurrentDateInRegion(); }
        }
        /// <summary>
        /// Besides notifying, the setter re-evaluates both save commands, because CanSave requires
        /// a received item.
        /// </summary>
        public ReceiveStockItemViewModel ReceivedStockItem
        {
            get { return _receivedStockItem; }
            set {
                if (_receivedStockItem != value) {
                    _receivedStockItem = value;
                    RaisePropertyChanged(() => ReceivedStockItem);
                    _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
                    _saveOnlyCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid SelectedStoreLocationId
        {
            get => _selectedStoreLocationId;
            // Choosing a store location from the full list clears any existing-location choice.
            // The nested setter sees an empty value, so the recursion stops after one step.
            set {
                if (_selectedStoreLocationId != value) {
                    _selectedStoreLocationId = value;
                    if (_selectedStoreLocationId != Guid.Empty) {
                        SelectedExistingLocationId = default(Guid);
                        RaisePropertyChanged(() => SelectedExistingLocationId);
                    }

                    RaisePropertyChanged(() => SelectedStoreLocationId);
                    _addStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid SelectedExistingLocationId
        {
            get => _selectedExistingLocationId;
            // Mirrors SelectedStoreLocationId. A non-empty value clears the other id, and either
            // change re-evaluates the add-location command.
            set {
                if (_selectedExistingLocationId != value) {
                    _selectedExistingLocationId = value;
                    if (_selectedExistingLocationId != Guid.Empty) {
                        SelectedStoreLocationId = default(Guid);
                        RaisePropertyChanged(() => SelectedExistingLocationId);
                    }

                    RaisePropertyChanged(() => SelectedStoreLocationId);
                    _addStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// Re-evaluates the add-location command, which needs Quantity &gt; 0.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set {
                if (_quantity != value) {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    _addStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int RejectStockQuantity
        {
            get { return _rejectStockQuantity; }
            set {
                if (_rejectStockQuantity != value) {
                    _rejectStockQuantity = value;
                    RaisePropertyChanged(() => RejectStockQuantity);
                    _addRejectStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The row highlighted in the allocation list. Edit and remove are enabled only while one
        /// is selected.
        /// </summary>
        public StoreLocationViewModel SelectedStoreLocation
        {
            get { return _selectedStoreLocation; }
            set {
                if (_selectedStoreLocation != value) {
                    _selectedStoreLocation = value;
                    RaisePropertyChanged(() => SelectedStoreLocation);
                    _removeStoreLocationCommand.RaiseCanExecuteChanged();
                    _editQuantityCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Read by CanSave and CanAddRejectStock, so the setter refreshes all three commands.
        /// </summary>
        public bool IsRejected
        {
            get { return _isRejected; }
            set {
                if (_isRejected != value) {
                    _isRejected = value;
                    RaisePropertyChanged(() => IsRejected);
                    _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
                    _saveOnlyCommand.RaiseCanExecuteChanged();
                    _addRejectStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Must be non-null, with IsRejected true and a positive RejectStockQuantity, before a
        /// reject row can be added.
        /// </summary>
        public Guid? RejectionReasonId
        {
            get { return _rejectionReasonId; }
            set {
                if (_rejectionReasonId != value) {
                    _rejectionReasonId = value;
                    RaisePropertyChanged(() => RejectionReasonId);
                    _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
                    _saveOnlyCommand.RaiseCanExecuteChanged();
                    _addRejectStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<StoreLocationHeaderDTO> StoreLocationList
        {
            get { return _storeLocationList; }
            set {
                if (_storeLocationList != value) {
                    _storeLocationList = value;
                    RaisePropertyChanged(() => StoreLocationList);
                }
            }
        }
        /// <summary>
        /// Notifies IsExistingLocationFound too, since that property is derived from this list.
        /// </summary>
        public ObservableCollection<ReceiveStockHeaderDTO> ExistingStoreLocationList
        {
            get { return _existingStoreLocationList; }
            set {
                if (_existingStoreLocationList != value) {
                    _existingStoreLocationList = value;
                    RaisePropertyChanged(() => ExistingStoreLocationList);
                    RaisePropertyChanged(() => IsExistingLocationFound);
                }
            }
        }

        /// <summary>
        /// InitViewData assigns the backing field directly, so that replacement raises no change
        /// notification. Later changes are in-place Add, Remove and Clear calls on the collection.
        /// </summary>
        public ObservableCollection<StoreLocationViewModel> SelectedStoreLocations
        {
            get { return _selectedStoreLocations; }
            set {
                if (_selectedStoreLocations != value) {
                    _selectedStoreLocations = value;
                    RaisePropertyChanged(() => SelectedStoreLocations);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> RejectionReasonList
        {
            get { return _rejectionReasonList; }
            set {
                if (_rejectionReasonList != value) {
                    _rejectionReasonList = value;
                    RaisePropertyChanged(() => RejectionReasonList);
                }
            }
        }

        /// <summary>
        /// Subscribes before opening the popup so a selection made there comes back through the
        /// event aggregator.
        /// </summary>
        private void StockItemLookup() {
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Subscribe(StockItemSelectedFromLookup);
            NavigateToView("PopupRegion", "ScanStockItemLookUpView");
        }

        private void StockItemSelectedFromLookup(StockItemLookupDTO dto)
        {
            // Unsubscribes on the first callback, so each lookup delivers at most one selection. A
            // null dto still ends the subscription.
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Unsubscribe(StockItemSelectedFromLookup);

            // The modifier is applied without its auto-enter, so only the Execute below submits
            // the scan.
            if (dto != null) {
                // The modifier is applied without its auto-enter, so only the Execute below submits
                // the scan.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(dto.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                StockItemScanCommand.Execute(null);
            }
        }
        /// <summary>
        /// Blank or whitespace codes send nothing. The result is handled asynchronously in
        /// OnStockScanned.
        /// </summary>
        private void GetStockRequest() {
            if (!string.IsNullOrWhiteSpace(ScannedCode)) {
                DataService.DispatchRequest<GetScannedStockItemRequest, ScannedStockItemResponse>(new GetScannedStockItemRequest {
                    ScannedCode = ScannedCode,
                }, response => {
                    OnStockScanned(response.ScanStockItemResult);
                });
            }
        }
        /// <summary>
        /// Every result updates status and message. Only a Pass result produces a stock item and
        /// fetches its existing locations.
        /// </summary>
        private void OnStockScanned(ScanStockItemResultDTO entity) {
            ScanStatus = entity.Status;
            ScanMessage = entity.Warning;
            // Cleared first so that a failed scan leaves no previous item behind and the save
            // commands disable.
            ReceivedStockItem = null;
            if (entity.Status == ScanStatusEnum.Pass) {
                ReceivedStockItem = new ReceiveStockItemViewModel(entity.StockItem);
                // The case quantity becomes the default only for the first allocation. Once rows
                // exist, the user's current Quantity is kept.
                if (SelectedStoreLocations == null || SelectedStoreLocations.Count == 0)
                {
                    Quantity = entity.StockItem.CaseQuantity;
                }
                // Runs asynchronously, so ExistingStoreLocationList may still hold the previous
                // stock's locations until the response arrives.
                GetExistingStoreLocation(entity.StockItem.Id);
            }
            RaisePropertyChanged(() => CanChangeStoreLocation);
            IsScanFocused = true;
            ScannedCodeValidated.Raise(new Notification());
        }

        /// <summary>
        /// Searches existing receipts of this stock within the user's stock area and reduces them
        /// to one entry per store location.
        /// </summary>
        private void GetExistingStoreLocation(Guid stockId) {

            DataService.DispatchRequest<SearchReceiveStockRequest, ReceiveStockSearchResponse>(new SearchReceiveStockRequest() {
                EntityFilter = new ReceiveStockFilterDTO {
                    StockId = stockId,
                    StockAreaLocationId = AuthorizationService.StockAreaLocationId
                }
            }, 
            response => {
                 // Keeps the first receipt found for each location. For example, receipts at A, A
                 // and B become two entries, the first A and B.
                 var locationIds = response.Entities.Select(x => x.StoreLocationId).Distinct();
                 var items = new List<ReceiveStockHeaderDTO>();
                foreach (var id in locationIds)
                {
                    items.Add(response.Entities.FirstOrDefault(x => x.StoreLocationId == id));
                }
                // Sorted by area name and then location name to match the ordering of
                // StoreLocationList.
                ExistingStoreLocationList = new ObservableCollection<ReceiveStockHeaderDTO>(items.OrderBy(x=>x.AreaLocation).ThenBy(x=>x.StoreLocation));
            });
        }

        /// <summary>
        /// The filter limits the lookup popup to the user's stock area and default site.
        /// </summary>
        private void StoreLocationLookup() {
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(StoreLocationSelectedFromLookup);
            var filter = new StoreLocationLookupFilterDTO {
                AreaLocationId = AuthorizationService.StockAreaLocationId,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
            NavigateToView("PopupRegion", "ScanStoreLocationLookUpView", null, filter);
        }

        /// <summary>
        /// Unsubscribes on the first callback so the handler does not pile up over repeated
        /// lookups.
        /// </summary>
        private void StoreLocationSelectedFromLookup(StoreLocationLookupDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Unsubscribe(StoreLocationSelectedFromLookup);
            if (dto != null) {

                // A location picked in the popup but missing from the loaded list is added with
                // only its id and name, so the selection binding can find it.
                var location = StoreLocationList.Where(l => l.Id == dto.StoreLocationId).FirstOrDefault();
                if (location == null) {
                    location = new StoreLocationHeaderDTO {
                        Id = dto.StoreLocationId,
                        StoreLocation = dto.StoreLocation
                    };
                    StoreLocationList.Add(location);

                }
                // Setting the id also clears any existing-location choice and re-evaluates the add
                // command.
                SelectedStoreLocationId = location.Id;
            }
        }

        /// <summary>
        /// Requires one of the two selections plus a positive quantity. With nothing selected it
        /// returns false whatever the quantity.
        /// </summary>
        public bool CanAddStoreLocation()
        {
            if (SelectedStoreLocationId != Guid.Empty || SelectedExistingLocationId != Guid.Empty)
                return Quantity > 0;

            return false;
        }

        /// <summary>
        /// The guard throws if called directly while disabled. The command binding normally
        /// prevents this through CanAddStoreLocation.
        /// </summary>
        public void AddStoreLocation() {
            if (!CanAddStoreLocation()) {
                throw new InvalidOperationException();
            }
            StoreLocationViewModel alreadySelected = null;
            // At most one id is non-empty because of the setters, so only one branch applies.
            if (SelectedStoreLocationId != Guid.Empty)
            {
                alreadySelected = SelectedStoreLocations.Where(s => s.Id == SelectedStoreLocationId).FirstOrDefault();
            } else if (SelectedExistingLocationId != Guid.Empty)
            {
                alreadySelected = SelectedStoreLocations.Where(s => s.Id == SelectedExistingLocationId).FirstOrDefault();
            }


            // A location already in the list is not added twice. The user is asked whether to
            // overwrite its quantity instead.
            if (alreadySelected != null) {
                RaiseConfirmInteractionRequest("Add Store Location", $"Store Location is already added{Environment.NewLine}Do you wish to update quantity?", confirmed => {
                    if (confirmed) {
                        // Replaces rather than adds: a row holding 10 and a new Quantity of 4 ends
                        // with 4.
                        alreadySelected.Quantity = Quantity;
                        ClearSelectedStoreLocation();
                    }
                });

                // Returns whatever the answer. If the user declines, the selection and quantity
                // stay so they can be changed.
                return;
            }

            // A fresh row takes the chosen header's id, name and area name together with the
            // current Quantity.
            if (SelectedStoreLocationId != Guid.Empty) {
                var selectedStoreLocation = StoreLocationList.Where(l => l.Id == SelectedStoreLocationId).FirstOrDefault();
                if (selectedStoreLocation != null) {
                    SelectedStoreLocations.Add(new StoreLocationViewModel(selectedStoreLocation.Id, selectedStoreLocation.StoreLocation, Quantity,selectedStoreLocation.StockAreaLocationName));
                    ClearSelectedStoreLocation();
                }
            } else if (SelectedExistingLocationId != Guid.Empty) {
                // Existing locations are matched on StoreLocationId, not on the header's own id.
                var existingIem = ExistingStoreLocationList.Where(l => l.StoreLocationId == SelectedExistingLocationId).FirstOrDefault();

                if (existingIem != null) {
                    SelectedStoreLocations.Add(new StoreLocationViewModel(existingIem.StoreLocationId.Value, existingIem.StoreLocation, Quantity, existingIem.AreaLocation));
                    ClearSelectedStoreLocation();
                }
            }
        }

        /// <summary>
        /// Resets the pending selection after a row is added and refreshes everything that depends
        /// on the row count.
        /// </summary>
        private void ClearSelectedStoreLocation() {
            SelectedStoreLocationId = default(Guid);
            SelectedExistingLocationId = default(Guid);
            Quantity = 0;
            _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
            _saveOnlyCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => CanChangeStock);
            RaisePropertyChanged(() => SelectedStoreLocationId);
            RaisePropertyChanged(() => SelectedExistingLocationId);

        }

        /// <summary>
        /// All three conditions must hold, and any one missing returns false.
        /// </summary>
        public bool CanAddRejectStock()
        {
            if (IsRejected) {
                if (RejectionReasonId != null) {
                    return RejectStockQuantity > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Rejected rows are keyed by rejection reason, so adding the same reason twice goes
        /// through the confirmation below instead of creating a second row.
        /// </summary>
        public void AddRejectStock() {
            if (!CanAddRejectStock()) {
                throw new InvalidOperationException();
            }
            StoreLocationViewModel alreadySelected = null;
            if (RejectionReasonId != null)
            {
                alreadySelected = SelectedStoreLocations.Where(s => s.Id == RejectionReasonId).FirstOrDefault();
            }

            if (alreadySelected != null) {
                // As with locations, confirming replaces the row's quantity rather than adding to
                // it.
                RaiseConfirmInteractionRequest("Add Reject Stock", $"Reject Stock is already added.{Environment.NewLine}Do you wish to update quantity?", confirmed => {
                    if (confirmed) {
                        alreadySelected.Quantity = RejectStockQuantity;
                        ClearSelectedRejectedStock();
                    }
                });

                return;
            }

            if (RejectionReasonId != null) {
                // Rejected rows use "Rejected" as both description and area name, and the last
                // argument marks them as rejected.
                SelectedStoreLocations.Add(new StoreLocationViewModel(RejectionReasonId.Value, "Rejected", RejectStockQuantity,"Rejected", true));
                ClearSelectedRejectedStock();
            }
        }

        /// <summary>
        /// Setting IsRejected back to false also removes the reject-only route to CanSave, so
        /// afterwards saving depends on rows being present.
        /// </summary>
        private void ClearSelectedRejectedStock() {
            RejectionReasonId = default(Guid?);
            RejectStockQuantity = 0;
            IsRejected = false;
            _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
            _saveOnlyCommand.RaiseCanExecuteChanged();
            _addRejectStockCommand.RaiseCanExecuteChanged();
        }

        private bool CanEditQuantity()
        {
            return SelectedStoreLocation != null;
        }

        /// <summary>
        /// Opens the edit dialog seeded with the selected row's quantity.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity()) {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
                new Confirmation {
                    Title = "Edit Quantity",
                    Content = SelectedStoreLocation.Quantity
                },
                confirmation =>
                {
                    if (confirmation.Confirmed) {
                        // The dialog must put a boxed int back into Content, or this cast throws.
                        SelectedStoreLocation.Quantity = (int)confirmation.Content;
                    }
                    // Runs whether or not the dialog was confirmed, returning focus to scanning.
                    IsScanFocused = true;
                    ScannedCodeValidated.Raise(new Notification());
                });
        }

        public bool CanRemoveStoreLocation()
        {
            return SelectedStoreLocation != null;
        }

        /// <summary>
        /// Removal happens only after the user confirms.
        /// </summary>
        private void RemoveStoreLocation()
        {
            if (!CanRemoveStoreLocation()) {
                throw new InvalidOperationException();
            }
            RaiseConfirmInteractionRequest("Remove ?", $"Are you sure you wish to remove the selected record?", confirmed => {
                if (confirmed) {
                    SelectedStoreLocations.Remove(SelectedStoreLocation);
                    _saveAndReceiveNewStockCommand.RaiseCanExecuteChanged();
                    _saveOnlyCommand.RaiseCanExecuteChanged();
                    // Removing the last row makes CanChangeStock true again, unlocking the scan
                    // field.
                    RaisePropertyChanged(() => CanChangeStock);
                }
            });
        }

        /// <summary>
        /// Both save commands share Save and differ only in the flag OnSaved reads afterwards.
        /// </summary>
        public void SaveAndReceiveNewStock() {
            _onlySave = false;
            Save();
        }

        public void SaveOnly() {
            _onlySave = true;
            Save();
        }

        /// <summary>
        /// Returns the screen to its scan-ready state and is used both on initialization and after
        /// a save-and-continue.
        /// </summary>
        private void ClearAnyPreviousSelection() {
            // Goes through the ScannedCode setter and its modifier. If auto-enter fires,
            // GetStockRequest ignores the blank code.
            ScannedCode = string.Empty;
            ScanStatus = default(ScanStatusEnum?);
            ScanMessage = string.Empty;
            IsScanFocused = true;
            ScannedCodeValidated.Raise(new Notification());
            IsRejected = false;
            RejectionReasonId = default(Guid?);
            RejectStockQuantity = 0;
            // These collections may still be null on the first call from InitViewData, hence the
            // checks.
            if (SelectedStoreLocations != null) {
                SelectedStoreLocations.Clear();
            }
            if (ExistingStoreLocationList != null) {
                ExistingStoreLocationList.Clear();
            }
            RaisePropertyChanged(() => ExistingStoreLocationList);
            RaisePropertyChanged(() => IsExistingLocationFound);
            ReceivedStockItem = null;
            Quantity = 0;
            RaisePropertyChanged(() => CanChangeStoreLocation);
            // Runs after Quantity is reset so the selection ids, the quantity and the command
            // states all end up cleared.
            ClearSelectedStoreLocation();
            // Models may not exist yet if CreateDefaultModel has not run.
            if (Models != null) {
                Models.Clear();
            }
        }

        /// <summary>
        /// Rebuilds Models from scratch on each save, one DTO per row, with the batch and dates
        /// copied from the received item.
        /// </summary>
        private void CreateReceiveStockItemFullList() {
            Models.Clear();
            foreach (var sl in SelectedStoreLocations) {
                // Rejected rows carry the reason id from the row's Id and no store location.
                if (sl.IsRejected) {                    
                    this.Models.Add(new ReceiveStockFullDTO {
                        StockId = ReceivedStockItem.StockItem,
                        ProductionDate = ReceivedStockItem.ProductionDate,
                        ExpiryDate = ReceivedStockItem.ExpiryDate,
                        BatchReference = ReceivedStockItem.BatchReference,
                        ReceivedQuantity = sl.Quantity,
                        IsActive = true,
                        IsRejected = sl.IsRejected,
                        RejectionReasonId = sl.Id
                    });
                }
                else {
                    this.Models.Add(new ReceiveStockFullDTO {
                        StockId = ReceivedStockItem.StockItem,
                        ProductionDate = ReceivedStockItem.ProductionDate,
                        ExpiryDate = ReceivedStockItem.ExpiryDate,
                        StoreLocationId = sl.Id,
                        StockAreaLocationId = _storeLocationList.First(x => x.Id == sl.Id).StockAreaLocationId,
                        BatchReference = ReceivedStockItem.BatchReference,
                        ReceivedQuantity = sl.Quantity,
                        IsActive = true,
                        IsRejected = false
                    });
                }
            }
        }

        /// <summary>
        /// Clears the view first, then creates an empty allocation list and starts two asynchronous
        /// loads. The lists stay null until their callbacks run.
        /// </summary>
        protected override void InitViewData() {
            base.InitViewData();
            ClearAnyPreviousSelection();
            _selectedStoreLocations = new ObservableCollection<StoreLocationViewModel>();
            _dataService.GetStoreLocationsForCurrentSetting(list => {
                // Sorted by area name, then location name, to match the existing-location
                // ordering.
                StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>(list.OrderBy(x => x.StockAreaLocationName).ThenBy(x =>x.StoreLocation).ToList());
            });

            _dataService.GetAllStockRejectionReason(list => {
                RejectionReasonList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description).ToList());
            });
        }

        /// <summary>
        /// Publishes before leaving so listeners learn whether any stock was received during this
        /// visit.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(_received);
            base.OnCancelButtonSelected();
        }
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Receive Stock";
        }
        /// <summary>
        /// Starts the save payload as an empty collection that CreateReceiveStockItemFullList
        /// fills.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Models = new Collection<ReceiveStockFullDTO>();
        }

        /// <summary>
        /// Permission the base class checks when saving.
        /// </summary>
        protected override PermissionEnum SavePermission
        {
            get { return PermissionEnum.StockReceiveStockSave; }
        }
        /// <summary>
        /// Requires a received item plus either pending rows or IsRejected switched on. With no
        /// item the answer is false, and otherwise the base check decides.
        /// </summary>
        public override bool CanSave()
        {
            if (ReceivedStockItem != null) {
                if (IsRejected || (SelectedStoreLocations != null && SelectedStoreLocations.Count > 0)) {
                    return base.CanSave();
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the rows into Models just before sending, so edits made up to that moment are
        /// included, and passes the response entities to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<IList<ReceiveStockFullDTO>> onSaved)
        {
            CreateReceiveStockItemFullList();
            DataService.DispatchRequest<SaveReceiveStockListRequest, ReceiveStockListResponse>(new SaveReceiveStockListRequest { Entities = Models }, response => { onSaved(response.Entities); });
        }

        /// <summary>
        /// Stops the shared refresh timer while this view is active.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
        }

        /// <summary>
        /// Restarts the refresh timer when the view is left.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        /// <summary>
        /// Marks the visit as having received stock, then either closes the screen or resets it for
        /// the next scan, depending on the save command used.
        /// </summary>
        protected override void OnSaved(IList<ReceiveStockFullDTO> entities)
        {
            _received = true;
            if (_onlySave) {
                EventAggregator.GetEvent<ReceiveStockEvent>().Publish(_received);
                GoBack();
            }
            else {
                ClearAnyPreviousSelection();
            }
            // Each saved entity is published individually after the screen has been closed or
            // reset.
            foreach (var e in entities) {
                EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStockFullDTO>>().Publish(e);
            }
        }

        public IInteractionRequest EditQuantityRequest { get { return _editQuantityRequest; } }

        /// <summary>
        /// Wraps the scanned stock header, exposing its id, description and supplier read-only
        /// alongside the batch and dates the user enters for this receipt.
        /// </summary>
        public sealed class ReceiveStockItemViewModel : NotificationObject {
            private readonly StockItemHeaderDTO _stockItem;

            public ReceiveStockItemViewModel(StockItemHeaderDTO stockItem) {
                _stockItem = stockItem;
            }
            public Guid StockItem
            {
                get { return _stockItem.Id; }
            }
            public string StockDescription
            {
                get { return _stockItem.Description; }
            }
            public string Supplier
            {
                get { return _stockItem.SupplierName; }
            }

            private string _batchReference;
            public string BatchReference
            {
                get { return _batchReference; }
                set {
                    if (_batchReference != value) {
                        _batchReference = value;
                        RaisePropertyChanged(() => BatchReference);
                    }
                }
            }

            private DateTime? _productionDate;
            /// <summary>
            /// Setting a production date fills in the expiry only when none exists and the stock
            /// has a positive shelf life, counted in months.
            /// </summary>
            public DateTime? ProductionDate
            {
                get { return _productionDate; }
                set {
                    if (_productionDate != value) {
                        _productionDate = value;
                        RaisePropertyChanged(() => ProductionDate);

                        if (_productionDate != null) {
                            if (ExpiryDate == null) {
                                if (this._stockItem.ShelfLife != null) {
                                    if (this._stockItem.ShelfLife.Value > 0) {
                                        // AddMonths clamps to month end, so the 31st plus one
                                        // month lands on the last day of a shorter following
                                        // month.
                                        ExpiryDate = ProductionDate.Value.AddMonths(this._stockItem.ShelfLife.Value);
                                    }
                                }
                            }
                        }
                        // Raised even when no expiry was computed, so the view re-reads ExpiryDate
                        // after any production-date change.
                        RaisePropertyChanged(() => ExpiryDate);
                    }
                }
            }

            private DateTime? _expirynDate;
            public DateTime? ExpiryDate
            {
                get { return _expirynDate; }
                set
                {
                    if (_expirynDate != value)
                    {
                        _expirynDate = value;
                        RaisePropertyChanged(() => ExpiryDate);
                    }
                }
            }
        }

        /// <summary>
        /// One allocation row. For store locations, Id is the location id. For rejected rows, Id is
        /// the rejection reason id and both text fields read "Rejected".
        /// </summary>
        public sealed class StoreLocationViewModel : NotificationObject
        {
            private Guid _id;
            private string _description;
            private int _quantity;
            private bool _isRejected;
            private string _stockAreaLocationName;

            public StoreLocationViewModel(Guid Id, string description, int quantity, string areaLocation, bool isRejected = false) {
                _id = Id;
                _description = description;
                _quantity = quantity;
                _stockAreaLocationName = areaLocation;
                _isRejected = isRejected;
            }
            public Guid Id
            {
                get { return _id; }
            }
            public string Description
            {
                get { return _description; }
            }
    public string StockAreaLocationName
            {
                get { return _stockAreaLocationName; }
            }
            public bool IsRejected
            {
                get { return _isRejected; }
            }
            /// <summary>
            /// The only mutable member. It changes through the duplicate-add confirmations and the
            /// edit-quantity dialog.
            /// </summary>
            public int Quantity {
                get { return _quantity; }
                set {
                    if (_quantity != value) {
                        _quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }
        }
    }
}
