/*
 * Receives the stock of a dispatched issue note into store locations. A scanned or looked-up code
 * is sent to the service, and each returned issue line is wrapped in a ReceiveStockItemViewModel.
 * The user then splits each line's quantity over store locations, edits batch and dates, or
 * rejects lines with a reason. Popups reply through the event aggregator: each handler subscribes
 * just before navigating and unsubscribes when its reply arrives. Receiving checks the
 * allocations, then flattens every line into ReceiveStockFullDTO rows in Models for the save
 * request. Command availability depends on the selections and the line list, so their setters
 * raise RaiseCanExecuteChanged.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Infrastructure.Events;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;

    using Common.Enums;
    using Common.Requests.Stock;
    using Common.Responses;
    using Common.Responses.Stock;
    using Common.TransferObjects.Admin;
    using Common.TransferObjects.Stock;
    using Common.Validation.Stock;

    using Services;

    /// <summary>
    /// MEF exports this under its interface, and Prism's RegionMemberLifetime with KeepAlive false
    /// drops the view from its region once it is navigated away from, so each visit starts with a
    /// fresh instance.
    /// </summary>
    [Export(typeof(IStockReceiveIssueStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockReceiveIssueStockViewModel : EditListViewModel<ReceiveStockFullDTO>,
        IStockReceiveIssueStockViewModel
    {
        #region Fields

        /// <summary>
        /// Used for the store location and rejection reason lookups; the scan and save requests go
        /// through the inherited DataService instead.
        /// </summary>
        private readonly IStockDataService _dataService;
        /// <summary>
        /// The view answers this request with the new quantity in Content, which EditQuantity casts
        /// to int.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        /// <summary>
        /// Carries a StockRejectReasonParams to the rejection popup and back, so the popup edits
        /// the same object this class reads in the callback.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _stockRejectReasonRequest;

        private string _scannedCode;
        private string _scanMessage;
        private ScanStatusEnum? _scanStatus;
        private bool _isScanFocused;

        /// <summary>
        /// Filled asynchronously in InitViewData, sorted by description, and handed as is to the
        /// rejection popup; it stays null until the service callback has run.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> RejectionReasonList;

        /// <summary>
        /// Destination location of the last successfully scanned issue; AddStoreLocation falls back
        /// to it when the user has no stock area location.
        /// </summary>
        private Guid? _issueToLocationId;

        private DelegateCommand _scanCommand;
        private DelegateCommand _pickListLookupCommand;
        private DelegateCommand _editStockCommand;
        private DelegateCommand _removeStockCommand;
        private DelegateCommand _addStoreLocationCommand;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removeStoreLocationCommand;
        private DelegateCommand _receiveCommand;
        private DelegateCommand _rejectAllCommand;
        private DelegateCommand _rejectSelectedCommand;

        /// <summary>
        /// Every command except scan, lookup and receive reads this selection or the store location
        /// selection, so both setters refresh command state.
        /// </summary>
        private ReceiveStockItemViewModel _selectedStockItem;
        private ObservableCollection<StoreLocationHeaderDTO> _storeLocationList;

        /// <summary>
        /// One entry per issue line of the last successful scan. It is replaced on each successful
        /// scan and is null until the first one, which keeps Receive disabled.
        /// </summary>
        private ObservableCollection<ReceiveStockItemViewModel> _recievedStockList;
        private StoreLocationViewModel _selectedStoreLocation;
        #endregion

        /// <summary>
        /// Each command is paired with a predicate of the same name, and those predicates are
        /// re-evaluated only when code calls RaiseCanExecuteChanged.
        /// </summary>
        [ImportingConstructor]
        public StockReceiveIssueStockViewModel(IStockDataService dataService)
        {
            _dataService = dataService;

            // The scan command has no predicate; a blank code is ignored inside
            // GetIssueStockRequest instead.
            _scanCommand = new DelegateCommand(GetIssueStockRequest);
            _pickListLookupCommand = new DelegateCommand(PickListLookup);
            _editStockCommand = new DelegateCommand(EditStock, CanEditStock);
            _removeStockCommand = new DelegateCommand(RemoveStock, CanRemoveStock);
            _addStoreLocationCommand = new DelegateCommand(AddStoreLocation, CanAddStoreLocation);
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeStoreLocationCommand = new DelegateCommand(RemoveStoreLocation, CanRemoveStoreLocation);
            _receiveCommand = new DelegateCommand(ReceiveStock, CanReceiveStock);
            _rejectAllCommand = new DelegateCommand(RejectAll, CanRejectAll);
            _rejectSelectedCommand = new DelegateCommand(RejectSelected, CanRejectSelected);

            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _stockRejectReasonRequest = new InteractionRequest<Confirmation>();

            new ReceiveStockItemValidator();
        }

        #region Delegate Commands
        public ICommand PickListLookupCommand
        {
            get
            {
                return _pickListLookupCommand;
            }
        }

        public ICommand StockItemScanCommand
        {
            get
            {
                return _scanCommand;
            }
        }

        public ICommand EditStockCommand
        {
            get
            {
                return _editStockCommand;
            }
        }

        public ICommand RemoveStockCommand
        {
            get
            {
                return _removeStockCommand;
            }
        }

        public ICommand AddStoreLocationCommand
        {
            get
            {
                return _addStoreLocationCommand;
            }
        }

        public ICommand RemoveStoreLocationCommand
        {
            get
            {
                return _removeStoreLocationCommand;
            }
        }

        public ICommand EditQuantityCommand
        {
            get
            {
                return _editQuantityCommand;
            }
        }

        public ICommand ReceiveCommand
        {
            get
            {
                return _receiveCommand;
            }
        }

        public ICommand RejectAllCommand
        {
            get
            {
                return _rejectAllCommand;
            }
        }

        public ICommand RejectSelectedCommand
        {
            get
            {
                return _rejectSelectedCommand;
            }
        }
        #endregion

        /// <summary>
        /// True when either the user's stock area location or the scanned issue's destination is
        /// known; AddStoreLocation takes them in that order for the new allocation's area location.
        /// </summary>
        public bool IsAreaLocationFound
        {
            get { return AuthorizationService.StockAreaLocationId.HasValue || _issueToLocationId.HasValue; }
        }

        /// <summary>
        /// Set to true after scans and quantity edits. Because the setter notifies only on change,
        /// setting true while it is already true raises nothing.
        /// </summary>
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

        #region Scan Fields
        /// <summary>
        /// The incoming value goes through ScanValueApplyModifier, and the modified code is what
        /// gets stored. The change check compares the raw incoming value with the stored modified
        /// code.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    var scanValueModifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = scanValueModifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    // When the modifier asks for auto-enter, the scan runs straight from the
                    // setter, so a scanner input needs no separate Enter.
                    if (scanValueModifierResult.IsAutoEnter)
                        StockItemScanCommand.Execute(null);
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
        /// Raises can-execute for the five commands tied to the selected line. Reject All needs no
        /// selection, so selecting a line disables it and clearing the selection enables it again.
        /// </summary>
        public ReceiveStockItemViewModel SelectedStockItem
        {
            get { return _selectedStockItem; }
            set
            {
                if (_selectedStockItem != value)
                {
                    _selectedStockItem = value;
                    RaisePropertyChanged(() => SelectedStockItem);
                    _addStoreLocationCommand.RaiseCanExecuteChanged();
                    _editStockCommand.RaiseCanExecuteChanged();
                    _removeStockCommand.RaiseCanExecuteChanged();
                    _rejectSelectedCommand.RaiseCanExecuteChanged();
                    _rejectAllCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Removing a location and editing its quantity both depend on this selection.
        /// </summary>
        public StoreLocationViewModel SelectedStoreLocation
        {
            get { return _selectedStoreLocation; }
            set
            {
                if (_selectedStoreLocation != value)
                {
                    _selectedStoreLocation = value;
                    RaisePropertyChanged(() => SelectedStoreLocation);
                    _removeStoreLocationCommand.RaiseCanExecuteChanged();
                    _editQuantityCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<StoreLocationHeaderDTO> StoreLocationList
        {
            get { return _storeLocationList; }
            set
            {
                if (_storeLocationList != value)
                {
                    _storeLocationList = value;
                    RaisePropertyChanged(() => StoreLocationList);
                }
            }
        }

        public ObservableCollection<ReceiveStockItemViewModel> RecievedStockList
        {
            get { return _recievedStockList; }
            set
            {
                if (_recievedStockList != value)
                {
                    _recievedStockList = value;
                    RaisePropertyChanged(() => RecievedStockList);
                }
            }
        }


        #endregion

        /// <summary>
        /// Subscribes for the chosen issue, then opens the lookup popup. The filter limits it to
        /// dispatched issues headed for the user's area location that have not been received yet.
        /// </summary>
        private void PickListLookup()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>().Subscribe(PickListSelectedFromLookup);
            var statusList = new List<StockIssueStatusEnum>();
            statusList.Add(StockIssueStatusEnum.Dispatched);
            StockIssueFilterDTO filter = new StockIssueFilterDTO()
            {
                StatusList = statusList,
                ToLocationId = AuthorizationService.StockAreaLocationId,
                ExcludeReceived = true
            };
            base.NavigateToView("PopupRegion", "ScanPickListLookUpView", null, filter);
        }

        /// <summary>
        /// Unsubscribing first means one lookup yields at most one scan. A null dto means the popup
        /// closed without a choice, and nothing changes.
        /// </summary>
        private void PickListSelectedFromLookup(StockIssueHeaderDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>().Unsubscribe(PickListSelectedFromLookup);

            if (dto != null)
            {
                // The modifier is applied without its auto-enter, so only the Execute below scans.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(dto.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                StockItemScanCommand.Execute(null);
            }
        }

        /// <summary>
        /// Blank or whitespace codes return without a request. Otherwise the service is asked for
        /// the issue note with that code, limited to issues not yet received, and the result goes
        /// to OnStockScanned.
        /// </summary>
        private void GetIssueStockRequest()
        {
            if (string.IsNullOrWhiteSpace(ScannedCode))
            {
                return;
            }

            DataService.DispatchRequest(new GetScannedIssueNoteRequest() { UniqueCode = ScannedCode, NotReceivedOnly = true },
            (ScannedPickListResponse response) => OnStockScanned(response.ScanPickListResult));
        }

        /// <summary>
        /// The status and warning are shown and the selection is cleared for every result. Only on
        /// Success is the line list rebuilt and the destination remembered; on any other status the
        /// previous lines stay on screen.
        /// </summary>
        private void OnStockScanned(ScanPickListResultDTO entity)
        {
            ScanStatus = entity.Status;
            ScanMessage = entity.Warning;
            SelectedStockItem = null;
            if (entity.Status == ScanStatusEnum.Success)
            {
                // A new collection replaces the old one, so allocations, edits and rejections made
                // on a previous scan are dropped.
                RecievedStockList = new ObservableCollection<ReceiveStockItemViewModel>();
                foreach (var issueStock in entity.Issue.IssueStocks)
                {
                    RecievedStockList.Add(new ReceiveStockItemViewModel(issueStock));
                }

                // The list setter notifies only the view, so the commands that read the list are
                // refreshed here by hand.
                _receiveCommand.RaiseCanExecuteChanged();
                _rejectAllCommand.RaiseCanExecuteChanged();
                _rejectSelectedCommand.RaiseCanExecuteChanged();

                _issueToLocationId = entity.Issue.IssueToLocationId;
            }

            IsScanFocused = true;

            // Raised after every scan response, whatever the status, after focus has been set back
            // to the scan field.
            ScannedCodeValidated.Raise(new Notification());

        }

        #region Edit Stock Item
        public bool CanEditStock()
        {
            // Can't edit if stock is already Rejected
            return SelectedStockItem != null && !SelectedStockItem.IsRejected;
        }

        /// <summary>
        /// Copies the selected line's read-only details and current batch and dates into a DTO for
        /// the edit popup, and subscribes for the edited DTO before navigating.
        /// </summary>
        public void EditStock()
        {
            if (!CanEditStock())
                throw new InvalidOperationException();

            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveEditStockItemDTO>>().Subscribe(OnStockEditDone);
            ReceiveEditStockItemDTO currentStockItem = new ReceiveEditStockItemDTO()
            {
                StockId = SelectedStockItem.StockItem,
                UniqueCode = SelectedStockItem.UniqueCode,
                StockDescription = SelectedStockItem.StockDescription,
                SupplierName = SelectedStockItem.Supplier,
                QuantityRequired = SelectedStockItem.TotalQuantity,
                ShelfLife = SelectedStockItem.ShelfLife,
                ProductionDate = SelectedStockItem.ProductionDate,
                ExpiryDate = SelectedStockItem.ExpiryDate,
                BatchReference = SelectedStockItem.BatchReference
            };
            base.NavigateToView("PopupRegion", "StockEditReceiveStockView", null, currentStockItem);
        }

        /// <summary>
        /// Applies only batch and dates, and only when the reply's StockId matches the line still
        /// selected. ProductionDate is set before ExpiryDate. The production setter may derive an
        /// expiry from shelf life, but the next line overwrites it with the returned expiry,
        /// including a null one.
        /// </summary>
        private void OnStockEditDone(ReceiveEditStockItemDTO stock)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveEditStockItemDTO>>().Unsubscribe(OnStockEditDone);

            if (stock != null && stock.StockId == SelectedStockItem.StockItem)
            {
                SelectedStockItem.BatchReference = stock.BatchReference;
                SelectedStockItem.ProductionDate = stock.ProductionDate;
                SelectedStockItem.ExpiryDate = stock.ExpiryDate;
            }
        }
        #endregion

        #region Remove Stock Item
        public bool CanRemoveStock()
        {
            // Can't remove if stock is Rejected
            return SelectedStockItem != null && !SelectedStockItem.IsRejected;
        }

        /// <summary>
        /// After confirmation the line is only removed from the list;
        /// CreateReceiveStockItemFullList then builds no rows for it. Clearing the selection
        /// refreshes the dependent commands.
        /// </summary>
        private void RemoveStock()
        {
            if (!CanRemoveStock())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove ?", "Are you sure you wish to remove the selected stock item?", confirmed =>
            {
                if (confirmed)
                {
                    RecievedStockList.Remove(SelectedStockItem);
                    SelectedStockItem = null;
                }
            });
        }
        #endregion

        #region Add Location
        /// <summary>
        /// Enabled while the selected line has unallocated quantity, where RemainingQuantity is the
        /// required quantity minus location quantities and rejected quantity.
        /// </summary>
        public bool CanAddStoreLocation()
        {
            return SelectedStockItem != null &&
                SelectedStockItem.RemainingQuantity > 0;
        }

        /// <summary>
        /// Offers the remaining quantity as both default and maximum. For example, with 10 required
        /// and 4 already at a location, the popup opens with 6, capped at 6. The stock id travels
        /// as the "id" query parameter, and the DTO carries quantity and area location.
        /// </summary>
        public void AddStoreLocation()
        {
            if (!CanAddStoreLocation())
                throw new InvalidOperationException();

            // subscribe
            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStoreLocationDTO>>().Subscribe(OnStoreLocationAdded);

            // navigate
            ReceiveStoreLocationDTO storeLocation = new ReceiveStoreLocationDTO();
            if (SelectedStockItem.RemainingQuantity <= 0)
            {
                RaiseNotificationRequest("Add StoreLocation", "Selected stock item has 0 unassigned quantity left." +
                    Environment.NewLine + "Please updated the quantity assigned to already added store location(s), before adding new store loaction.");
                return;
            }
            storeLocation.Quantity = SelectedStockItem.RemainingQuantity;
            storeLocation.MaxQuantity = storeLocation.Quantity;
            storeLocation.AreaLocationId = AuthorizationService.StockAreaLocationId.HasValue ? AuthorizationService.StockAreaLocationId.Value
                : _issueToLocationId.Value;

            UriQuery query = new UriQuery();
            query.Add("id", SelectedStockItem.StockItem.ToString());

            base.NavigateToView("PopupRegion", "StockSelectStoreLocationView", query, storeLocation);
        }

        /// <summary>
        /// A null reply means the popup was cancelled; the line's location list is created first in
        /// any case. A location whose Id is already on the line is not added twice. Instead, the
        /// user is asked to replace its quantity. For example, 4 at location A plus a reply of 6
        /// for A gives 6, not 10.
        /// </summary>
        private void OnStoreLocationAdded(ReceiveStoreLocationDTO storeLocation)
        {
            // unsubscribe
            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStoreLocationDTO>>().Unsubscribe(OnStoreLocationAdded);

            // operate
            if (SelectedStockItem.StoreLocationList == null)
                SelectedStockItem.StoreLocationList = new ObservableCollection<StoreLocationViewModel>();

            if (storeLocation != null)
            {
                var alreadySelected = SelectedStockItem.StoreLocationList.Where(s => s.Id == storeLocation.Id).FirstOrDefault();
                if (alreadySelected != null)
                {
                    RaiseConfirmInteractionRequest("Add Store Location", "Store Location is already added" +
                        Environment.NewLine + "Do you wish to update quantity?", confirmed =>
                        {
                            if (confirmed)
                                alreadySelected.Quantity = storeLocation.Quantity;
                        });
                }
                else
                {
                    SelectedStockItem.StoreLocationList.Add(new StoreLocationViewModel(storeLocation.Id, storeLocation.StoreLocation,
                        storeLocation.Quantity, storeLocation.AreaLocationId, storeLocation.AreaLocation));
                }
            }
        }
        #endregion

        #region Edit Quantity of StoreLocation
        /// <summary>
        /// Depends only on the store location selection, not on the stock line selection.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedStoreLocation != null;
        }

        /// <summary>
        /// Shows the current quantity and, on confirmation, replaces it with the returned value.
        /// Over-allocation is caught later by ReceiveStock, where a negative RemainingQuantity
        /// blocks the save.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
                throw new InvalidOperationException();

            _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = SelectedStoreLocation.Quantity },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                        SelectedStoreLocation.Quantity = (int)confirmation.Content;

                    // Focus returns to the scan field whether or not the edit was confirmed.
                    IsScanFocused = true;

                    ScannedCodeValidated.Raise(new Notification());
                });
        }

        #endregion

        #region Remove Location
        public bool CanRemoveStoreLocation()
        {
            return SelectedStoreLocation != null;
        }

        /// <summary>
        /// Removes the selected location from the selected line's list, so the selected location is
        /// expected to come from that line.
        /// </summary>
        private void RemoveStoreLocation()
        {
            if (!CanRemoveStoreLocation())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove ?", "Are you sure you wish to remove the selected store location?", confirmed =>
            {
                if (confirmed)
                {
                    SelectedStockItem.StoreLocationList.Remove(SelectedStoreLocation);
                    SelectedStoreLocation = null;
                }
            });
        }
        #endregion

        /// <summary>
        /// Called from InitViewData to reset the scan field, status and selections. It empties the
        /// line list and Models without discarding them. Because the list stays non-null after an
        /// earlier scan, CanReceiveStock still returns true.
        /// </summary>
        private void ClearAnyPreviousSelection()
        {
            ScannedCode = string.Empty;
            ScanStatus = null;
            ScanMessage = string.Empty;
            IsScanFocused = true;

            if (RecievedStockList != null)
            {
                RecievedStockList.Clear();
            }

            if(SelectedStockItem != null)
            {
                SelectedStockItem = null;
            }

            if (SelectedStoreLocation != null)
            {
                SelectedStoreLocation = null;
            }

            if(Models != null)
            {
                Models.Clear();
            }

        }

        /// <summary>
        /// Flattens the lines into save rows. Each store location allocation gives one row with its
        /// quantity, and a rejected line adds one row without a location. For example, 10 required
        /// with 6 at A, 2 at B and 2 rejected gives three rows: 6, 2 and 2. A line with neither
        /// locations nor a rejection gives no row.
        /// </summary>
        private void CreateReceiveStockItemFullList()
        {
            Models.Clear();
            foreach (var stockItem in RecievedStockList)
            {
                if (stockItem.StoreLocationList != null)
                {
                    foreach (var storeLocation in stockItem.StoreLocationList)
                    {
                        Models.Add(new ReceiveStockFullDTO()
                        {
                            StockId = stockItem.StockItem,
                            ProductionDate = stockItem.ProductionDate,
                            ExpiryDate = stockItem.ExpiryDate,
                            StoreLocationId = storeLocation.Id,
                            StockAreaLocationId = storeLocation.AreaLocationId,
                            BatchReference = stockItem.BatchReference,
                            ReceivedQuantity = storeLocation.Quantity,
                            IsActive = true,
                            IssueStockId = stockItem.IssueStockId // issued list item, there fore issue id is passed
                        });
                    }
                }

                // A line can give both location rows and a rejection row when only part of it was
                // rejected through UpdateRejectSelected.
                if (stockItem.IsRejected)
                {
                    Models.Add(new ReceiveStockFullDTO()
                    {
                        StockId = stockItem.StockItem,
                        ProductionDate = stockItem.ProductionDate,
                        ExpiryDate = stockItem.ExpiryDate,
                        // Do not set Store location
                        BatchReference = stockItem.BatchReference,
                        ReceivedQuantity = stockItem.RejectedQuantity ?? stockItem.TotalQuantity,
                        IsActive = true,
                        IssueStockId = stockItem.IssueStockId, // issued list item, there fore issue id is passed
                        IsRejected = stockItem.IsRejected,
                        RejectionReasonId = stockItem.RejectionReasonId,
                    });
                }
            }
        }

        #region Receive
        /// <summary>
        /// Enabled once a successful scan has created the line list; the checks on its content
        /// happen in ReceiveStock.
        /// </summary>
        private bool CanReceiveStock()
        {
            return RecievedStockList != null;
        }

        /// <summary>
        /// Runs two checks in order and saves only if both pass. First it looks for lines with
        /// unallocated quantity and no location; second it looks for lines whose locations plus
        /// rejection exceed the required quantity. A line with some locations but quantity still
        /// unallocated passes both checks and is saved with only its allocated rows.
        /// </summary>
        private void ReceiveStock()
        {
            if (!CanReceiveStock())
                throw new InvalidOperationException();

            List<string> errorMessages = new List<string>();

            if (RecievedStockList.Any(x => x.RemainingQuantity > 0 && (x.StoreLocationList == null || x.StoreLocationList.Count == 0)))
            {
                // show error
                string errorMessage = "Following stock/s have no store location selected" + Environment.NewLine + Environment.NewLine;

                // The message lists every line that has no store location.
                var stocks = RecievedStockList.Where(x => x.StoreLocationList == null || x.StoreLocationList.Count == 0).ToList();

                foreach (var stock in stocks)
                {
                    errorMessage += stock.UniqueCode + " - " + stock.StockDescription + Environment.NewLine;
                }

                RaiseNotificationRequest("Store Location ", errorMessage, () => { });
                return;
            }

            // A negative RemainingQuantity means the allocation exceeds the requirement. For
            // example, 10 required with 8 and 4 at two locations is reported as Received qty:10
            // Allocated qty:12.
            foreach (var stockItem in RecievedStockList)
            {
                if (stockItem.RemainingQuantity < 0)
                {
                    errorMessages.Add("Stock:" + stockItem.UniqueCode + " - " + stockItem.StockDescription
                        + " Received qty:" + stockItem.TotalQuantity + " Allocated qty:" + stockItem.AllocatedQuantity);
                }
            }
            if (errorMessages.Count > 0)
            {
                string message = "Following stock have assigned more than received quantity:" + Environment.NewLine + Environment.NewLine;
                foreach (var messageBody in errorMessages)
                {
                    message += messageBody + Environment.NewLine;
                }

                RaiseNotificationRequest("Stock Quantity", message, () => { });
                return;
            }

            Save();
        }
        #endregion

        #region Reject

        /// <summary>
        /// Needs a line list with at least one line not yet rejected, and no line selected, so the
        /// user must clear the selection before rejecting all.
        /// </summary>
        private bool CanRejectAll()
        {
            return RecievedStockList != null
                && RecievedStockList.Where(x => x.IsRejected == false).ToList().Count > 0
                && SelectedStockItem == null;
        }

        /// <summary>
        /// After confirmation, the reason popup gets every line not yet rejected, in reject-all
        /// mode.
        /// </summary>
        private void RejectAll()
        {
            if (!CanRejectAll())
                throw new InvalidOperationException();

            var message = "Are you sure you wish to reject all stock item(s)?" + Environment.NewLine + Environment.NewLine
                + "This will ignore any already allocated a store location.";
            RaiseConfirmInteractionRequest("Reject All ?", message, confirmed =>
                {
                    if (confirmed)
                        ShowRejectedReasonPopup(RecievedStockList.Where(x => x.IsRejected == false).ToList(), true);
                });
        }

        /// <summary>
        /// A line that is already rejected cannot be rejected again through this command.
        /// </summary>
        private bool CanRejectSelected()
        {
            return SelectedStockItem != null && !SelectedStockItem.IsRejected;
        }

        private void RejectSelected()
        {
            if (!CanRejectSelected())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Reject Selected Stock ?", "Are you sure you wish to reject the selected stock item?", confirmed =>
            {
                if (confirmed)
                {
                    var stocks = new List<ReceiveStockItemViewModel>();
                    stocks.Add(SelectedStockItem);
                    ShowRejectedReasonPopup(stocks, false);
                }
            });
        }

        /// <summary>
        /// Caps the quantity the user may reject. A single line gives its remaining quantity,
        /// raised to at least 1; several lines give 1. For example, 3 remaining opens the popup at
        /// 3 with a maximum of 3. The quantity field is hidden in reject-all mode because
        /// UpdateRejectAll uses each line's full quantity instead.
        /// </summary>
        private void ShowRejectedReasonPopup(List<ReceiveStockItemViewModel> receiveStocks, bool rejectAll)
        {
            // Max Value
            var maxValue = 1;

            if(receiveStocks.Count == 1)
            {
                maxValue = receiveStocks.First().RemainingQuantity;
            }

            if (maxValue < 1)
                maxValue = 1;

            _stockRejectReasonRequest.Raise(new Confirmation
            {

                Title = "Stock Rejection Reason",
                Content = new StockRejectReasonParams
                {
                    RejectionReasonList = RejectionReasonList,
                    Quantity = maxValue,
                    MaxQuantity = maxValue,
                    IsDisplayQuantity = !rejectAll

                }
            },
           confirmation =>
           {
               // Changes are applied only when the popup was confirmed and IsValid holds, that is,
               // a reason was chosen; a missing reason leaves every line unchanged.
               if (confirmation.Confirmed && (confirmation.Content != null))
               {
                   var value = (StockRejectReasonParams)confirmation.Content;
                   if (value.IsValid)
                   {
                       if (rejectAll)
                       {
                           // Reject All
                           UpdateRejectAll(value.RejectionReason);
                       }
                       else
                       {
                           // Reject Selected
                           UpdateRejectSelected(receiveStocks, value.RejectionReason, value.Quantity);
                       }
                   }
               }
           });
        }

        /// <summary>
        /// Marks every line in the list as rejected with this reason and its full required
        /// quantity, including lines already rejected. It also drops their location allocations and
        /// saves at once. For example, 10 required with 6 at A becomes one rejection row of 10.
        /// </summary>
        private void UpdateRejectAll(LookupHeaderDTO rejectionReason)
        {
            foreach (var receiveStock in RecievedStockList)
            {
                receiveStock.IsRejected = true;
                receiveStock.RejectionReasonId = rejectionReason.Id;
                receiveStock.RejectedQuantity = receiveStock.TotalQuantity;
                receiveStock.StoreLocationList = null;
            }

            Save();
        }

        /// <summary>
        /// Matches lines by IssueStockId and keeps their location allocations, so the rejected
        /// quantity adds to them. For example, 10 required, 4 at A and 6 rejected leaves 0
        /// remaining. Nothing is saved here; the user still has to use Receive.
        /// </summary>
        private void UpdateRejectSelected(List<ReceiveStockItemViewModel> receiveStocks, LookupHeaderDTO rejectionReason, int rejectQuantity)
        {
            foreach (var stock in receiveStocks)
            {
                var receiveStock = RecievedStockList.FirstOrDefault(x => x.IssueStockId == stock.IssueStockId);
                receiveStock.IsRejected = true;
                receiveStock.RejectionReasonId = rejectionReason.Id;
                receiveStock.RejectedQuantity = rejectQuantity;
            }

            _rejectAllCommand.RaiseCanExecuteChanged();
            _rejectSelectedCommand.RaiseCanExecuteChanged();
            _receiveCommand.RaiseCanExecuteChanged();
            SelectedStockItem = null;
        }
        #endregion

        #region Base Overrides

        /// <summary>
        /// Resets the screen, then loads store locations and rejection reasons asynchronously; both
        /// lists arrive through callbacks after this method returns.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            ClearAnyPreviousSelection();

            _dataService.GetStoreLocationsForCurrentSetting((IList<StoreLocationHeaderDTO> list) =>
            {
                StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>(list);
            });

            _dataService.GetAllStockRejectionReason(list =>
            {
                RejectionReasonList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description).ToList());
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Publishes false on ReceiveStockEvent before the base cancel handling, the counterpart of
        /// the true published in OnSaved.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(false);
            base.OnCancelButtonSelected();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Receive Stock";
        }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Raised after each scan response and each quantity edit, with an empty Notification, once
        /// focus has been set back to the scan field.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Models stays empty until CreateReceiveStockItemFullList fills it at save time.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Models = new System.Collections.ObjectModel.Collection<ReceiveStockFullDTO>();
        }

        protected override PermissionEnum SavePermission
        {
            get { return PermissionEnum.Process_Stock_Receive_Issue_Stock; }
        }

        /// <summary>
        /// Rebuilds Models from the current lines right before sending, so the request reflects
        /// every edit made since the scan. The response entities go to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<IList<ReceiveStockFullDTO>> onSaved)
        {
            CreateReceiveStockItemFullList();
            DataService.DispatchRequest(new SaveReceiveStockListRequest() { Entities = Models },
                (ReceiveStockListResponse response) => onSaved(response.Entities));
        }

        /// <summary>
        /// Enables the refresh timer while this view is active; OnViewDeactivated disables it
        /// again.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.EnableRefresh);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.DisableRefresh);
        }

        /// <summary>
        /// Publishes success and navigates back first, then publishes each saved entity
        /// individually.
        /// </summary>
        protected override void OnSaved(IList<ReceiveStockFullDTO> entities)
        {
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(true);
            GoBack();

            foreach (var entity in entities)
                EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStockFullDTO>>().Publish(entity);
        }

        public IInteractionRequest StockRejectReasonRequest
        {
            get { return _stockRejectReasonRequest; }
        }
        #endregion

        /// <summary>
        /// Popup parameters and result. IsValid requires only a chosen reason; Quantity is not
        /// compared with MaxQuantity here, so the cap depends on the popup.
        /// </summary>
        public sealed class StockRejectReasonParams
        {
            public IEnumerable<LookupHeaderDTO> RejectionReasonList { get; set; }

            public LookupHeaderDTO RejectionReason { get; set; }

            public bool IsValid
            {
                get
                {
                    return RejectionReason != null;
                }
            }

            public int Quantity { get; set; }

            public int MaxQuantity { get; set; }

            public bool IsDisplayQuantity { get; set; }
        }

        /// <summary>
        /// Wraps one issue line. Identity, description and required quantity are read live from the
        /// DTO. Batch and dates are copied at construction and edited locally, and rejection state
        /// and location allocations live only in this object.
        /// </summary>
        public sealed class ReceiveStockItemViewModel : NotificationObject
        {
            private readonly IssueStockDTO _stockItem;
            private string _batchReference;
            private DateTime? _productionDate;
            private DateTime? _expirynDate;
            private bool _isRejected;
            private Guid? _rejectionReasonId;
            private int? _rejectedQuantity;

            public ReceiveStockItemViewModel(IssueStockDTO stockItem)
            {
                _stockItem = stockItem;
                _batchReference = _stockItem.BatchCode;
                _expirynDate = _stockItem.ExpiryDate;
                _productionDate = _stockItem.ProductionDate;
            }

            /// <summary>
            /// This is the stock id, which CreateReceiveStockItemFullList sends as StockId.
            /// IssueStockId is the issue line id, which UpdateRejectSelected uses to find lines.
            /// </summary>
            public Guid StockItem
            {
                get { return _stockItem.StockId; }

            }
            public Guid IssueStockId
            {
                get { return _stockItem.Id; }

            }

            public string UniqueCode
            {
                get { return _stockItem.UniqueCode; }
            }

            public string StockDescription
            {
                get { return _stockItem.StockDescription; }
            }

            public int TotalQuantity
            {
                get { return _stockItem.QuantityRequired; }
            }

            /// <summary>
            /// Can go negative when allocations exceed the requirement, which ReceiveStock reports
            /// as an error.
            /// </summary>
            public int RemainingQuantity
            {
                get { return _stockItem.QuantityRequired - AllocatedQuantity; }
            }

            /// <summary>
            /// Sums the location quantities and adds the rejected quantity; a null location list
            /// counts as no locations. For example, 4 and 3 at two locations plus 2 rejected gives
            /// 9, so 10 required leaves 1 remaining.
            /// </summary>
            public int AllocatedQuantity
            {
                get
                {
                    if (StoreLocationList == null)
                    {
                        return _rejectedQuantity ?? 0;
                    }

                    var allocation = StoreLocationList.Sum(x => x.Quantity) + (_rejectedQuantity ?? 0);

                    return allocation;
                }
            }

            public string Supplier
            {
                get { return _stockItem.SupplierName; }
            }

            public int? ShelfLife
            {
                get { return _stockItem.ShelfLife; }
            }

            public string BatchReference
            {
                get { return _batchReference; }
                set
                {
                    if (_batchReference != value)
                    {
                        _batchReference = value;
                        RaisePropertyChanged(() => BatchReference);
                    }
                }
            }

            /// <summary>
            /// When a date is set while the expiry is empty, a positive shelf life derives the
            /// expiry by adding that many months. AddMonths clamps to the last day of a shorter
            /// target month, so the 31st can become the 30th.
            /// </summary>
            public DateTime? ProductionDate
            {
                get { return _productionDate; }
                set
                {
                    if (_productionDate != value)
                    {
                        _productionDate = value;
                        RaisePropertyChanged(() => ProductionDate);

                        if (_productionDate.HasValue && !ExpiryDate.HasValue)
                        {
                            if (_stockItem.ShelfLife.HasValue)
                            {
                                if (_stockItem.ShelfLife.Value > 0)
                                    ExpiryDate = ProductionDate.Value.AddMonths(_stockItem.ShelfLife.Value);
                            }
                        }

                        // Raised even when no expiry was derived, so the view rereads it on every
                        // production date change.
                        RaisePropertyChanged(() => ExpiryDate);
                    }
                }
            }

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

            public bool IsRejected
            {
                get { return _isRejected; }
                set
                {
                    if (_isRejected != value)
                    {
                        _isRejected = value;
                        RaisePropertyChanged(() => IsRejected);
                    }
                }
            }

            public Guid? RejectionReasonId
            {
                get { return _rejectionReasonId; }
                set
                {
                    if (_rejectionReasonId != value)
                    {
                        _rejectionReasonId = value;
                        RaisePropertyChanged(() => RejectionReasonId);
                    }
                }
            }

            /// <summary>
            /// Counts towards AllocatedQuantity and is the quantity of the rejection row; a null
            /// value counts as 0 there.
            /// </summary>
            public int? RejectedQuantity
            {
                get { return _rejectedQuantity; }
                set
                {
                    if (_rejectedQuantity != value)
                    {
                        _rejectedQuantity = value;
                        RaisePropertyChanged(() => RejectedQuantity);
                    }
                }
            }

            private ObservableCollection<StoreLocationViewModel> _storeLocationList;

            /// <summary>
            /// Null until the first location is added, and reset to null by UpdateRejectAll.
            /// </summary>
            public ObservableCollection<StoreLocationViewModel> StoreLocationList
            {
                get { return _storeLocationList; }
                set
                {
                    if (_storeLocationList != value)
                    {
                        _storeLocationList = value;
                        RaisePropertyChanged(() => StoreLocationList);
                    }
                }
            }
        }

        /// <summary>
        /// One allocation of a line's quantity to a store location. Only Quantity can change after
        /// construction. OnStoreLocationAdded uses Id to spot duplicates, and
        /// CreateReceiveStockItemFullList uses it as the row's StoreLocationId.
        /// </summary>
        public sealed class StoreLocationViewModel : NotificationObject
        {
            private readonly Guid _id;
            private readonly string _description;
            private int _quantity;
            private Guid _areaLocationId;
            private string _areaLocation;

            public StoreLocationViewModel(Guid Id, string description, int quantity, Guid areaLocationId, string areaLocation)
            {
                _id = Id;
                _description = description;
                _quantity = quantity;
                _areaLocationId = areaLocationId;
                _areaLocation = areaLocation;
            }

            public Guid Id
            {
                get
                {
                    return _id;
                }
            }

            public string AreaLocationName
            {
                get
                {
                    return _areaLocation;
                }
            }

            public Guid AreaLocationId
            {
                get { return _areaLocationId; }
            }

            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public int Quantity
            {
                get
                {
                    return _quantity;
                }
                set
                {
                    if (_quantity != value)
                    {
                        _quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }
        }
    }
}
