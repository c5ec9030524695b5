/*
 * Lets an operator scan or look up pending pick lists for one from-location, lock each list on the
 * server, load it in full, edit its stocks and store locations, and then issue every loaded list
 * to a single destination in one save. A scan or lookup goes through GetPickList to
 * OnPickListScanned, which checks the result and refuses duplicates; then LockUnlockIssue and
 * GetFullPickList add the issue to IssueList and select it. Selecting an issue rebuilds the stock
 * rows, and selecting a row rebuilds its location wrappers, whose setters write into the issue
 * DTOs. Popups open in PopupRegion and report back through one-shot EventAggregator subscriptions.
 * _issueLocation comes from the region context in OnNavigatedToView, and lookups, scans and saves
 * all read it.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using System.Collections;
using SyvaVan.Client.Modules.CrossModule.Services;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF and not kept alive in the region, so every navigation to the screen
    /// gets a fresh instance and fresh state.
    /// </summary>
    [Export(typeof(IStockIssuePickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
	public sealed class StockIssuePickListViewModel : EditListViewModel<StockIssueFullDTO>, IStockIssuePickListViewModel
	{

        /// <summary>
        /// Wraps one store location of an issue stock; setters write through to the underlying DTO
        /// so edits reach the saved pick list.
        /// </summary>
        public sealed class StoreLocationViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO that every setter writes into; the wrapper never replaces it, so edits stay
            /// on the object held by the issue.
            /// </summary>
            private IssueStockStoreLocationDTO _location;
            /// <summary>
            /// Starts as the quantity passed in; UpdateStoreLocationList passes the DTO's own
            /// IssueQuantity, so the wrapper starts in step with the DTO.
            /// </summary>
            private Int32 _quantity;
            /// <summary>
            /// Copies taken once at construction; a later change made directly on the DTO is not
            /// seen here.
            /// </summary>
            private Boolean _isPrimary;
            private String _batchRef;

            /// <summary>
            /// location must be non-null, because IsPrimary and BatchReference are read from it at
            /// once.
            /// </summary>
            public StoreLocationViewModel(IssueStockStoreLocationDTO location, Int32 quantity)
            {
                _location = location;
                _quantity = quantity;
                _isPrimary = location.IsPrimary;
                _batchRef = location.BatchReference;
            }

            public Boolean IsPrimary
            {
                get
                {
                    return _isPrimary;
                }
                set
                {
                    if (_isPrimary != value)
                    {
                        _isPrimary = value;
                        // Written to the DTO as well, because totals and the primary checks read
                        // the DTO's IsPrimary and not this wrapper.
                        Location.IsPrimary = _isPrimary;
                        RaisePropertyChanged(() => IsPrimary);
                        // IsAlternative is derived from IsPrimary, so both have to be raised
                        // together.
                        RaisePropertyChanged(() => IsAlternative);
                    }
                }
            }

            /// <summary>
            /// Has no setter and no field of its own; IsPrimary raises its change notification.
            /// </summary>
            public Boolean IsAlternative
            {
                get
                {
                    return !IsPrimary;
                }
            }

            /// <summary>
            /// Writes the DTO's IssueQuantity but does not touch the row's TotalQuantity;
            /// EditSelectedLocationQuantity recomputes that total after setting this.
            /// </summary>
            public Int32 IssueQuantity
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
                        Location.IssueQuantity = _quantity;
                        RaisePropertyChanged(() => IssueQuantity);
                    }
                }
            }

            /// <summary>
            /// String != compares by value, so null and an empty string count as different and each
            /// causes a write to the DTO.
            /// </summary>
            public String BatchReference
            {
                get
                {
                    return _batchRef;
                }
                set
                {
                    if (_batchRef != value)
                    {
                        _batchRef = value;
                        Location.BatchReference = _batchRef;
                        RaisePropertyChanged(() => BatchReference);
                    }
                }
            }

            /// <summary>
            /// Read-only access to the wrapped DTO; CanEditQuantity and ToggleLocation read it to
            /// check the primary flag.
            /// </summary>
            public IssueStockStoreLocationDTO Location
            {
                get
                {
                    return _location;
                }
            }
        }

        /// <summary>
        /// Row for one stock on the selected pick list. TotalQuantity is held apart from the DTO
        /// and has to be recomputed by callers after location edits.
        /// </summary>
        public sealed class IssueStockViewModel : NotificationObject
        {
            /// <summary>
            /// Swapped out by the Stock setter when a popup returns a newer DTO for the same stock.
            /// </summary>
            private IssueStockDTO _stock;
            private Int32 _quantity;

            /// <summary>
            /// At every call site in this class the quantity is the sum of IssueQuantity over the
            /// primary locations of stock.
            /// </summary>
            public IssueStockViewModel(IssueStockDTO stock, Int32 quantity)
            {
                _stock = stock;
                _quantity = quantity;
            }

            public IssueStockDTO Stock
            {
                get
                {
                    return _stock;
                }
                // Replacing the DTO leaves TotalQuantity unchanged, so each caller sets the total
                // straight after.
                set
                {
                    if (_stock != value)
                    {
                        _stock = value;
                        RaisePropertyChanged(() => Stock);
                    }
                }
            }

            public Int32 TotalQuantity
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
                        RaisePropertyChanged(() => TotalQuantity);
                    }
                }
            }

            /// <summary>
            /// Equality is by StockId, so list Remove and Contains match a row for the same stock
            /// even when it is a different wrapper instance.
            /// </summary>
            public override bool Equals(object obj)
            {
                // A null argument or one of another type yields false; _stock must be non-null,
                // since its StockId is read.
                IssueStockViewModel other = obj as IssueStockViewModel;
                return other == null ? false : _stock.StockId.Equals(other.Stock.StockId);
            }

            /// <summary>
            /// Hashes the same StockId that Equals compares, so two rows that are equal also share
            /// a hash code.
            /// </summary>
            public override int GetHashCode()
            {
                return _stock.StockId.GetHashCode();
            }
        }

        /// <summary>
        /// MEF supplies the print service. Commands built with a predicate are refreshed by hand
        /// through RaiseCanExecuteChanged in the setters. Those built without one (scan, lookup,
        /// edit-for-selected-location, change destination, close) can always execute.
        /// </summary>
        [ImportingConstructor]
        public StockIssuePickListViewModel(Services.IStockIssuePrintService printService)
        {
            // The scan command does nothing for a blank or whitespace code, because
            // GetPickListRequest checks that first.
            this._scanCommand = new DelegateCommand(GetPickListRequest);
            this._pickListLookupCommand = new DelegateCommand(PickListLookup);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            this.scanResult = new ScanStockItemResultDTO();
            this._editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            // Unlike _editQuantityCommand, this one has no primary check and only needs a selected
            // location, so alternate locations can be edited through it.
            this._editQuantityForSelectedLocationCommand = new DelegateCommand(EditSelectedLocationQuantity);
            this._editStockLocCommand = new DelegateCommand(EditStockLocation, CanEditLocation);
            this._editQuantityRequest = new InteractionRequest<Confirmation>();
            this._addBatchNoRequest = new InteractionRequest<Confirmation>();
            this._togglePrimaryAlternateLocCommand = new DelegateCommand(ToggleLocation, CanToggleLocation);
            this._removeStockCommand = new DelegateCommand(RemoveStock, CanRemoveStock);
            this._changeIssueToLocationCommand = new DelegateCommand(ChangeIssueLocation);
            this._addStockCommand = new DelegateCommand(AddStock, CanAddStock);
            this._issuePickListCommand = new DelegateCommand(IssuePickList, CanIssuePickList);
            this._closeCommand = new DelegateCommand(Close);
            this._printService = printService;
        }

        /// <summary>
        /// Besides binding, the ScannedCode setter also executes this command directly when the
        /// scan modifier asks for auto-enter.
        /// </summary>
        public ICommand PickListScanCommand
        {
            get
            {
                return _scanCommand;
            }
        }

        public ICommand PickListLookupCommand
        {
            get
            {
                return this._pickListLookupCommand;
            }
        }

        public ICommand EditQuantityCommand
        {
            get
            {
                return _editQuantityCommand;
            }
        }

        public ICommand EditStockLocCommand
        {
            get
            {
                return _editStockLocCommand;
            }
        }

        public ICommand EditQuantityForSelectedLocationCommand
        {
            get
            {
                return _editQuantityForSelectedLocationCommand;
            }
        }

        public ICommand RemoveStockCommand
        {
            get
            {
                return _removeStockCommand;
            }
        }

        public ICommand IssuePickListCommand
        {
            get
            {
                return _issuePickListCommand;
            }
        }

        public ICommand TogglePrimaryAlternateLocCommand
        {
            get
            {
                return _togglePrimaryAlternateLocCommand;
            }
        }

        public ICommand ChangeIssueToLocationCommand
        {
            get
            {
                return _changeIssueToLocationCommand;
            }
        }

        public ICommand AddStockCommand
        {
            get
            {
                return _addStockCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand;
            }
        }

        /// <summary>
        /// Filled from AuthorizationService.OperatorFullName each time the view is navigated to.
        /// </summary>
        public String Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        /// <summary>
        /// Reads and writes straight through to the region context DTO, so it throws
        /// NullReferenceException if used before OnNavigatedToView has set _issueLocation.
        /// </summary>
        public String IssueToLocation
        {
            get
            {
                return _issueLocation.ToLocation;
            }
            set
            {
                if (_issueLocation.ToLocation != value)
                {
                    _issueLocation.ToLocation = value;
                    RaisePropertyChanged(() => IssueToLocation);
                }
            }
        }

        /// <summary>
        /// The guard compares the incoming raw value with the stored code after the modifier ran,
        /// so a raw value that the modifier rewrites passes the check even when the resulting code
        /// is the same.
        /// </summary>
        public String ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier can rewrite the raw value and ask for an auto-enter; in that
                    // case the lookup runs at once, with no separate command.
                    var scanResults = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = scanResults.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (scanResults.IsAutoEnter)
                    {
                        PickListScanCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Nullable so that null can mean no scan result yet; InitViewData resets it to null.
        /// </summary>
        public ScanStatusEnum? ScanStatus
        {
            get
            {
                return _scanStatus;
            }
            set
            {
                if (_scanStatus != value)
                {
                    _scanStatus = value;
                    RaisePropertyChanged(() => ScanStatus);
                }
            }
        }

        /// <summary>
        /// Holds the server warning for a failed scan, "OK" for a valid one, or a local message
        /// such as the duplicate notice.
        /// </summary>
        public String ScanMessage
        {
            get
            {
                return _scanMessage;
            }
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
        /// The unique code of the issue the server matched, or empty when the scan found no issue.
        /// </summary>
        public String DisplayScanCode
        {
            get
            {
                return _displayScanCode;
            }
            set
            {
                if (_displayScanCode != value)
                {
                    _displayScanCode = value;
                    RaisePropertyChanged(() => DisplayScanCode);
                }
            }
        }

        /// <summary>
        /// The setter raises only on a change, so setting true while it is already true notifies
        /// nothing; ScannedCodeValidated is raised after each scan as a separate signal.
        /// </summary>
        public Boolean IsScanFocused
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
        /// Reference comparison; setting the same DTO again neither rebuilds the stock rows nor
        /// refreshes the add command.
        /// </summary>
        public StockIssueFullDTO SelectedIssue
        {
            get
            {
                return _selectedIssue;
            }
            set
            {
                if (_selectedIssue != value)
                {
                    _selectedIssue = value;
                    // Rebuilt before the change notifications so bindings read the new stock list.
                    UpdateIssueStockList();
                    RaisePropertyChanged(() => SelectedIssue);
                    RaisePropertyChanged(() => IssueStockList);
                    _addStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilds the location wrappers only when a different row object is set, which is why
        /// some callers also call UpdateStoreLocationList themselves.
        /// </summary>
        public IssueStockViewModel SelectedIssueStock
        {
            get
            {
                return _selectedIssueStock;
            }
            set
            {
                if (_selectedIssueStock != value)
                {
                    _selectedIssueStock = value;
                    // Store locations always follow the selected stock; null clears them.
                    UpdateStoreLocationList();
                    RaisePropertyChanged(() => SelectedIssueStock);
                    RaisePropertyChanged(() => StoreLocationList);
                    _editStockLocCommand.RaiseCanExecuteChanged();
                    _removeStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Refreshes the three commands whose can-execute depends on the selected location: edit
        /// quantity, toggle, and edit location.
        /// </summary>
        public StoreLocationViewModel SelectedIssueStockStoreLocation
        {
            get
            {
                return _selectedIssueStockStoreLocation;
            }
            set
            {
                if (_selectedIssueStockStoreLocation != value)
                {
                    _selectedIssueStockStoreLocation = value;
                    RaisePropertyChanged(() => SelectedIssueStockStoreLocation);
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _togglePrimaryAlternateLocCommand.RaiseCanExecuteChanged();
                    _editStockLocCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Assigned only by InitViewData, through the field; the issued lists are added with Add on
        /// this same collection.
        /// </summary>
        public ObservableCollection<StockIssueFullDTO> IssueList
        {
            get
            {
                return _issueList;
            }
            set
            {
                if (_issueList != value)
                {
                    _issueList = value;
                    RaisePropertyChanged(() => IssueList);
                    _issuePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Null when no issue is selected, and an empty or filled collection otherwise.
        /// </summary>
        public ObservableCollection<IssueStockViewModel> IssueStockList
        {
            get
            {
                return _issueStockList;
            }
            set
            {
                if (_issueStockList != value)
                {
                    _issueStockList = value;
                    RaisePropertyChanged(() => IssueStockList);
                    _issuePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Each new collection assigned here raises a change, so bound lists show newly built
        /// wrapper objects.
        /// </summary>
        public ObservableCollection<StoreLocationViewModel> StoreLocationList
        {
            get
            {
                return _storeLocationList;
            }
            set
            {
                if (_storeLocationList != value)
                {
                    _storeLocationList = value;
                    RaisePropertyChanged(() => StoreLocationList);
                }
            }
        }

        /// <summary>
        /// Each row wraps the issue's own IssueStockDTO, so location edits made later through the
        /// wrappers land in SelectedIssue.IssueStocks.
        /// </summary>
        private void UpdateIssueStockList()
        {
            // The new collection is assigned through the property so the issue command refreshes.
            // With no selection it is then set to null, so callers must allow a null list.
            IssueStockList = new ObservableCollection<IssueStockViewModel>();
            if (SelectedIssue != null)
            {
                foreach (var stock in SelectedIssue.IssueStocks)
                {
                    // The total counts only primary locations, e.g. primaries of 3 and 2 plus an
                    // alternate of 5 give 5.
                    IssueStockList.Add(new IssueStockViewModel(stock, stock.StoreLocations.Where(x => x.IsPrimary).Sum(x => x.IssueQuantity)));
                }
            }
            else
            {
                IssueStockList = null;
            }
        }

        /// <summary>
        /// Builds fresh wrappers on each call, so the previously selected wrapper is no longer an
        /// item of the new list.
        /// </summary>
        private void UpdateStoreLocationList()
        {
            if (SelectedIssueStock != null)
            {
                // LINQ ordering is stable, so primaries keep their original relative order, and
                // alternates keep theirs.
                StoreLocationList = new ObservableCollection<StoreLocationViewModel>();

                // Primary locations are listed first, since true sorts after false and the order
                // is descending.
                foreach (var s in SelectedIssueStock.Stock.StoreLocations.OrderByDescending(x => x.IsPrimary))
                {
                    // Seeded with the DTO's own quantity, so the wrapper and its DTO start equal.
                    StoreLocationList.Add(new StoreLocationViewModel(s, s.IssueQuantity));
                }
            }
            else
            {
                StoreLocationList = null;
            }
            // Location-based commands are refreshed here as well, because rebuilding the list can
            // orphan the selected location.
            _editQuantityCommand.RaiseCanExecuteChanged();
            _togglePrimaryAlternateLocCommand.RaiseCanExecuteChanged();
            _editStockLocCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Restricts the lookup popup to pending issues of the current from-location; the popup
        /// reports its choice as a StockIssueHeaderDTO event.
        /// </summary>
        private void PickListLookup()
        {
            // One-shot subscription, removed in the handler, so repeated lookups do not stack
            // handlers.
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<StockIssueHeaderDTO>>().Subscribe(PickListSelectedFromLookup);
            IList<StockIssueStatusEnum> statusList = new List<StockIssueStatusEnum>();
            statusList.Add(StockIssueStatusEnum.Pending);
            StockIssueFilterDTO filter = new StockIssueFilterDTO { StatusList = statusList, FromLocationId = this._issueLocation.FromLocationId };
            // The filter goes to the lookup view as its navigation parameter; nothing is loaded
            // until the event comes back.
            this.NavigateToView("PopupRegion", "ScanPickListLookUpView", null, filter);
        }

        /// <summary>
        /// A null DTO only removes the subscription and loads nothing, so a cancelled lookup leaves
        /// the screen unchanged.
        /// </summary>
        private void PickListSelectedFromLookup(StockIssueHeaderDTO dto)
        {
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<StockIssueHeaderDTO>>().Unsubscribe(PickListSelectedFromLookup);
            if (dto != null)
                GetPickList(dto.UniqueCode);
        }

        /// <summary>
        /// Only a non-blank code reaches the server.
        /// </summary>
        private void GetPickListRequest()
        {
            if (!String.IsNullOrWhiteSpace(this.ScannedCode))
            {
                GetPickList(this.ScannedCode);
            }
        }

        /// <summary>
        /// Asks only for pending issues at the current from-location; a code that matches a list in
        /// another state or area is reported back through the scan result status.
        /// </summary>
        private void GetPickList(String selectedCode)
        {
            IList<StockIssueStatusEnum> statusList = new List<StockIssueStatusEnum>();
            statusList.Add(StockIssueStatusEnum.Pending);
            this.DataService.DispatchRequest<GetScannedPickListRequest, ScannedPickListResponse>(new GetScannedPickListRequest()
            {
                UniqueCode = selectedCode,
                AreaLocationId = this._issueLocation.FromLocationId,
                StatusList = statusList.ToList()
            }, response =>
            {
                // The response's ScanPickListResult drives all feedback on screen and decides
                // whether the issue is locked and loaded.
                this.OnPickListScanned(response.ScanPickListResult);
            });
        }

        /// <summary>
        /// Status and warning are shown for every outcome; a Valid result then overwrites the
        /// message with "OK", and entity.Issue is expected to be present in that case.
        /// </summary>
        private void OnPickListScanned(ScanPickListResultDTO entity)
        {
            this.ScanStatus = entity.Status;
            this.ScanMessage = entity.Warning;
            this.DisplayScanCode = entity.Issue == null ? String.Empty : entity.Issue.UniqueCode;

            if (entity.Status == ScanStatusEnum.Valid)
            {
                this.ScanMessage = "OK";

                // A pick list already on this screen is refused, which stops it being locked and
                // loaded twice.
                if (this.IssueList.Where(x => x.UniqueCode == entity.Issue.UniqueCode).FirstOrDefault() != null)
                {
                    // A duplicate is marked invalid on screen and sends no lock request, so the
                    // copy already loaded stays as it is.
                    this.ScanStatus = ScanStatusEnum.Invalid;
                    this.ScanMessage = "Pick List already added";
                    this.RaiseNotificationRequest("Pick List", this.ScanMessage);
                }
                else
                {
                    // The full list is loaded only after the lock request comes back.
                    LockUnlockIssue(entity.Issue.Id, () =>
                    {
                        // Runs inside the lock response callback, so the full issue is fetched
                        // only after the server has answered the lock request.
                        GetFullPickList(entity.Issue.Id);
                    });
                }
            }

            // Raised on every outcome, so focus goes back to the scanner even after errors.
            this.ScannedCodeValidated.Raise(new Notification());
            // Set after the notification, so views that listen to either signal return focus to
            // the scanner.
            this.IsScanFocused = true;
        }

        /// <summary>
        /// Loads the complete issue with its stocks and locations by id; this is the only place
        /// where issues are added to IssueList.
        /// </summary>
        private void GetFullPickList(Guid id)
        {
            this.DataService.DispatchRequest<GetIssueRequest, StockIssueResponse>(
                new GetIssueRequest
                {
                    EntityId = id
                },
                (response) =>
                {
                    // Only a warning: the issue is still added and selected when stock is short,
                    // and the operator corrects it by hand.
                    this.CheckStockLevel(response.Entity);
                    // Adding before selecting means the issue is already in the list when the
                    // SelectedIssue setter rebuilds the stock rows.
                    this.IssueList.Add(response.Entity);
                    this.SelectedIssue = response.Entity;
                }
            );
        }

        /// <summary>
        /// Returns true when any location is short. Each short stock is listed once, however many
        /// of its locations are short; e.g. one stock with two short locations adds a single line
        /// to the message.
        /// </summary>
        private Boolean CheckStockLevel(StockIssueFullDTO scannedIssue)
        {
            Boolean hasIssueError = false;
            String msg = "Required quantity for following stock(s) is no longer available at selected store location(s): ";
            foreach (var stock in scannedIssue.IssueStocks)
            {
                // Flags any location whose remaining stock is below the quantity asked for, e.g. 2
                // remaining against 5 requested.
                List<IssueStockStoreLocationDTO> errorLocations = stock.StoreLocations.Where(x => x.RemainingQuantity < x.IssueQuantity).ToList();
                if (errorLocations != null && errorLocations.Count > 0)
                {
                    hasIssueError = true;
                    // Each flagged stock adds a line with its unique code and description after
                    // the fixed heading.
                    msg += System.Environment.NewLine + stock.UniqueCode + " - " + stock.StockDescription;
                }
            }

            if (hasIssueError)
            {
                msg += (System.Environment.NewLine + System.Environment.NewLine + "Please review the list and add and remove the stock(s) and location(s) as appropriate.");
                // The notification callback is empty, so closing the message triggers nothing
                // further.
                this.RaiseNotificationRequest("Stock not available", msg, () => { });
            }

            return hasIssueError;
        }

        /// <summary>
        /// Only a selected stock row is required; the location choice popup covers every location
        /// of that stock.
        /// </summary>
        private Boolean CanEditLocation()
        {
            return SelectedIssueStock != null;
        }

        /// <summary>
        /// Throws when called with no selected stock, so the command's can-execute is what keeps
        /// the UI path from reaching that throw. The query passes the issue's from-location name
        /// and id to the popup.
        /// </summary>
        private void EditStockLocation()
        {
            if (!CanEditLocation())
            {
                throw new InvalidOperationException();
            }
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("LocationName", this.SelectedIssue.IssueFromLocation);
            uriQuery.Add("id", this.SelectedIssue.IssueFromLocationId.ToString());

            // Subscribes before navigating, and the handler unsubscribes, so only the popup's
            // first publish is handled.
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<IssueStockDTO>>().Subscribe(OnStoreLocationSelected);
            // The current stock DTO is handed to the popup, which publishes an IssueStockDTO with
            // the chosen locations.
            this.NavigateToView("PopupRegion", "SelectPickListStoreLocationView", uriQuery, this.SelectedIssueStock.Stock);
        }

        /// <summary>
        /// A null result, or one without locations, only removes the subscription and changes
        /// nothing.
        /// </summary>
        private void OnStoreLocationSelected(IssueStockDTO issueStock)
        {
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<IssueStockDTO>>().Unsubscribe(OnStoreLocationSelected);
            if ((issueStock != null) && (issueStock.StoreLocations != null))
            {
                // Matched on StockId, so the existing row is replaced and not duplicated.
                IssueStockViewModel alreadyExist = IssueStockList.Where(x => x.Stock.StockId == issueStock.StockId)
                                                                 .FirstOrDefault();
                if (alreadyExist != null)
                {
                    alreadyExist.Stock = issueStock;
                    // The total is recomputed from the returned DTO's primary locations, e.g.
                    // primaries of 4 and 1 give 5.
                    alreadyExist.TotalQuantity = issueStock.StoreLocations.Where(x => x.IsPrimary).Sum(l => l.IssueQuantity);
                }
                else
                {
                    alreadyExist = new IssueStockViewModel(issueStock, issueStock.StoreLocations.Where(x => x.IsPrimary).Sum(l => l.IssueQuantity));
                    IssueStockList.Add(alreadyExist);
                }

                // UpdateStoreLocationList is also called explicitly, because the setter skips the
                // rebuild when this row was already selected, which is the usual case here.
                SelectedIssueStock = alreadyExist;
                UpdateStoreLocationList();
            }
        }

        private Boolean CanEditQuantity()
        {
            // Quantities can be edited only on primary locations, since only primaries count
            // toward the total.
            return SelectedIssueStockStoreLocation != null && SelectedIssueStockStoreLocation.Location.IsPrimary;
        }

        /// <summary>
        /// Throws on a location that is not primary, so only the command's can-execute stops the UI
        /// from reaching the throw.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
                throw new InvalidOperationException();

            EditSelectedLocationQuantity();
        }

        /// <summary>
        /// Shared by both quantity commands and by UpdatePrimaryAlternateLocation; with no selected
        /// location it returns without opening a dialog. The dialog's Content must come back as a
        /// boxed Int32, or the cast throws.
        /// </summary>
        private void EditSelectedLocationQuantity()
        {
            if (SelectedIssueStockStoreLocation == null)
                return;
            this._editQuantityRequest.Raise(new Confirmation() { Title = "Edit Quantity", Content = SelectedIssueStockStoreLocation.IssueQuantity },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // A zero entered in the dialog is turned into 1, so a confirmed edit never
                        // leaves a location at zero.
                        Int32 issueQuantity = (Int32)confirmation.Content == 0 ? 1 : (Int32)confirmation.Content;
                        // Goes through the wrapper, so the DTO's IssueQuantity is written as well.
                        SelectedIssueStockStoreLocation.IssueQuantity = issueQuantity;
                        // Recomputed from the DTOs because the row total is not kept in sync
                        // automatically.
                        SelectedIssueStock.TotalQuantity = SelectedIssueStock.Stock.StoreLocations.Where(x => x.IsPrimary).Sum(x => x.IssueQuantity);
                    }
                    // Runs whether the dialog was confirmed or cancelled, so focus goes back to
                    // the scanner either way.
                    this.IsScanFocused = true;
                });
        }

        /// <summary>
        /// Both directions need only a selected location; the last-primary rule is checked inside
        /// ToggleLocation and not here.
        /// </summary>
        private Boolean CanToggleLocation()
        {
            return SelectedIssueStockStoreLocation != null;
        }

        /// <summary>
        /// Counts primaries on the DTOs of the selected stock. With two primaries, one may turn
        /// alternate; with one, a notification is shown and nothing changes. Turning an alternate
        /// into a primary is never blocked.
        /// </summary>
        private void ToggleLocation()
        {
            // Turning a location to alternate is blocked when it is the last primary, so every
            // stock keeps at least one primary location.
            if (SelectedIssueStockStoreLocation.IsPrimary)
            {
                List<IssueStockStoreLocationDTO> primaryLocationsList = SelectedIssueStock.Stock.StoreLocations.Where(x => x.IsPrimary).ToList();
                if (primaryLocationsList != null && primaryLocationsList.Count == 1)
                {
                    this.RaiseNotificationRequest("At least one primary location", "At least one primary location must be selected." + System.Environment.NewLine + "Please select another primary location before marking selected location as alternate.");
                }
                else
                {
                    UpdatePrimaryAlternateLocation();
                }
            }
            else
            {
                UpdatePrimaryAlternateLocation();
            }
        }

        private void UpdatePrimaryAlternateLocation()
        {
            // The new state is read back after the flip, so the quantity dialog opens only when a
            // location goes from alternate to primary.
            Boolean currentState = SelectedIssueStockStoreLocation.IsPrimary;
            SelectedIssueStockStoreLocation.IsPrimary = !currentState;

            if (SelectedIssueStockStoreLocation.IsPrimary)
            {
                // A location that has just become primary asks for its quantity straight away,
                // since it now counts toward the total.
                EditSelectedLocationQuantity();
            }

            // Builds a new collection, which re-sorts it so primaries stay on top; the current
            // location selection is not carried into the new list.
            StoreLocationList = new ObservableCollection<StoreLocationViewModel>(StoreLocationList.OrderByDescending(x => x.IsPrimary));
        }

        /// <summary>
        /// Gates adding a stock on a selected issue, because new stocks are added to
        /// SelectedIssue.IssueStocks.
        /// </summary>
        private Boolean CanAddStock()
        {
            return SelectedIssue != null;
        }

        /// <summary>
        /// Throws when no issue is selected. The popup is limited to the from-location id, and its
        /// result comes through OnIssueStockAdded.
        /// </summary>
        private void AddStock()
        {
            if (!CanAddStock())
                throw new InvalidOperationException();

            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<IssueStockDTO>>().Subscribe(OnIssueStockAdded);

            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", this._issueLocation.FromLocationId.ToString());

            this.NavigateToView("PopupRegion", "PickListStockAddView", uriQuery, null);
        }

        /// <summary>
        /// A null stock only removes the subscription. A new stock goes into both the view rows and
        /// the issue DTO, while an existing one waits for the operator to confirm the overwrite.
        /// </summary>
        private void OnIssueStockAdded(IssueStockDTO stock)
        {
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<IssueStockDTO>>().Unsubscribe(OnIssueStockAdded);
            if (stock != null)
            {
                // Matched on StockId; after the operator confirms, the DTO in
                // SelectedIssue.IssueStocks is swapped by StockId too.
                IssueStockViewModel alreadyExist = IssueStockList.Where(x => x.Stock.StockId == stock.StockId)
                                                                 .FirstOrDefault();
                if (alreadyExist != null)
                {
                    this.RaiseConfirmInteractionRequest("Stock already included", "Stock is already added to pick list. Do you wish to override it?",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                alreadyExist.Stock = stock;
                                // The total is recomputed from the new DTO's primary locations,
                                // because replacing Stock leaves the old total in place.
                                alreadyExist.TotalQuantity = stock.StoreLocations.Where(x => x.IsPrimary).Sum(x => x.IssueQuantity);
                                List<IssueStockDTO> IssueStocks = this.SelectedIssue.IssueStocks;
                                var current = IssueStocks.Where(x => x.StockId == stock.StockId).FirstOrDefault();
                                // When no DTO with that StockId is in the issue, Remove finds
                                // nothing and the new DTO is simply appended.
                                this.SelectedIssue.IssueStocks.Remove(current);
                                this.SelectedIssue.IssueStocks.Add(stock);

                                // By this point the row is already selected, so the
                                // SelectedIssueStock setter would not rebuild the locations; this
                                // call shows the new DTO's locations.
                                this.UpdateStoreLocationList();
                            }
                        });
                }
                else
                {
                    // The row and the DTO are added together, so the saved issue and the screen
                    // list hold the same stock.
                    alreadyExist = new IssueStockViewModel(stock, stock.StoreLocations.Where(x => x.IsPrimary).Sum(x => x.IssueQuantity));
                    IssueStockList.Add(alreadyExist);
                    SelectedIssue.IssueStocks.Add(stock);
                }

                // Runs at once, before any overwrite confirmation comes back, so the existing row
                // is selected whatever the answer.
                SelectedIssueStock = alreadyExist;
            }
        }

        /// <summary>
        /// Needs only a selected row; the confirmation dialog comes before anything is removed.
        /// </summary>
        private Boolean CanRemoveStock()
        {
            return SelectedIssueStock != null;
        }

        /// <summary>
        /// Throws with no selected row. Nothing is removed unless the operator confirms.
        /// </summary>
        private void RemoveStock()
        {
            if (!CanRemoveStock())
                throw new InvalidOperationException();

            this.RaiseConfirmInteractionRequest("Remove Stock?", "Are you sure you wish to remove the selected stock?",
                (confirmed) =>
                {
                    if (confirmed)
                    {
                        // Removed from both the DTO and the view list, because saving sends the
                        // DTO stocks, not the rows.
                        this.SelectedIssue.IssueStocks.Remove(this.SelectedIssueStock.Stock);
                        // List Remove uses the row's StockId equality, so it matches the selected
                        // row even by value.
                        this.IssueStockList.Remove(this.SelectedIssueStock);
                    }
                });
        }

        /// <summary>
        /// Sends the current destination id to the popup; the choice comes back as a
        /// StockAreaLocationHeaderDTO event.
        /// </summary>
        private void ChangeIssueLocation()
        {
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<StockAreaLocationHeaderDTO>>().Subscribe(OnIssueLocationSelected);
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", this._issueLocation.ToLocationId.ToString());
            this.NavigateToView("PopupRegion", "SelectIssueLocationView", uriQuery, null);
        }

        /// <summary>
        /// A null selection only removes the subscription and keeps the current destination.
        /// </summary>
        private void OnIssueLocationSelected(StockAreaLocationHeaderDTO selected)
        {
            this.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<StockAreaLocationHeaderDTO>>().Unsubscribe(OnIssueLocationSelected);
            if (selected != null)
            {
                // Set through the property, so the displayed name raises a change notification.
                this.IssueToLocation = selected.LocationName;
                // Only the name and id are stored here; they are written to each issue when the
                // lists are issued.
                this._issueLocation.ToLocationId = selected.Id;
            }
        }

        /// <summary>
        /// Sends the same LockUnlockIssueRequest used when each issue was loaded, once per issue in
        /// IssueList, with an empty callback, then closes through the base class.
        /// </summary>
        private void Close()
        {
            // Each loaded issue gets a lock/unlock request before the screen closes; closing does
            // not wait for the responses.
            foreach (var issue in this.IssueList)
            {
                this.LockUnlockIssue(issue.Id, () =>
                {
                });
            }
            this.OnCancelButtonSelected();
        }

        /// <summary>
        /// Enabled only while at least one issue has been loaded.
        /// </summary>
        private Boolean CanIssuePickList()
        {
            return this.IssueList != null && this.IssueList.Count > 0;
        }

        /// <summary>
        /// Every loaded issue, not only the selected one, is marked Issued and given the current
        /// destination id before the save.
        /// </summary>
        private void IssuePickList()
        {
            // All loaded lists are issued to one destination in a single save, which sends the
            // whole IssueList as the models.
            foreach (var issue in this.IssueList)
            {
                issue.Status = StockIssueStatusEnum.Issued;
                // If the destination was never changed, this is the ToLocationId that came with
                // the region context.
                issue.IssueToLocationId = this._issueLocation.ToLocationId;
            }
            // IssueList is assigned straight to Models, so the save request sends these same DTO
            // instances.
            this.Models = this.IssueList;
            // DispatchSaveRequest below sends the Models collection in one
            // SaveStockIssueListRequest.
            this.Save();
        }

        /// <summary>
        /// The callback runs only when a response arrives and must be non-null, since it is invoked
        /// without a check.
        /// </summary>
        private void LockUnlockIssue(Guid issueId, Action callback)
        {
            this.DataService.DispatchRequest<LockUnlockIssueRequest, LockUnlockIssueResponse>(
                new LockUnlockIssueRequest()
                {
                    IssueId = issueId
                },
                response =>
                {
                    // Invoked for any response; the response content is not inspected here.
                    callback.Invoke();
                }
            );
        }

        /// <summary>
        /// Resets the scan fields, focus and lists; CreateDefaultModel runs first, and the base
        /// InitViewData runs last.
        /// </summary>
        protected override void InitViewData()
        {
            this.CreateDefaultModel();
            ScanMessage = String.Empty;
            ScannedCode = String.Empty;
            DisplayScanCode = String.Empty;
            IsScanFocused = true;
            ScanStatus = null;
            // Set on the field, not the property, so the issue command is not refreshed at this
            // point.
            this._issueList = new ObservableCollection<StockIssueFullDTO>();
            // Starts with an empty list and not null, so location bindings have a collection
            // before any stock is chosen.
            StoreLocationList = new ObservableCollection<StoreLocationViewModel>();
            base.InitViewData();
        }

        /// <summary>
        /// _issueLocation is set before the base call, so anything the base navigation triggers can
        /// already read it. A context of another type leaves it null.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The from and to locations come from the region context; the lookups and saves here
            // depend on it being a QuickIssueLocationDTO.
            this._issueLocation = navigationContext.NavigationService.Region.Context as QuickIssueLocationDTO;
            base.OnNavigatedToView(navigationContext, callback);
            // The operator name is filled after the base navigation has run.
            this.Operator = AuthorizationService.OperatorFullName;
            this.Title = "Issue Pick List";
            this.IsScanFocused = true;
        }

        /// <summary>
        /// Clears the scanned code after the base class has prepared the view for adding.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // Null goes through the ScannedCode setter and therefore through the scan modifier as
            // well.
            ScannedCode = null;
        }

        /// <summary>
        /// Starts with an empty collection; IssuePickList replaces Models with IssueList just
        /// before saving.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.Models = new System.Collections.ObjectModel.Collection<StockIssueFullDTO>();
        }

        protected override Common.Enums.PermissionEnum SavePermission
        {
            // The same permission that CanSave checks.
            get { return PermissionEnum.StockIssueModify; }
        }

        /// <summary>
        /// Depends only on the operator's permission and not on whether any lists are loaded;
        /// CanIssuePickList covers that.
        /// </summary>
        public override bool CanSave()
        {
            return AuthorizationService.HasPermission(PermissionEnum.StockIssueModify);
        }

        /// <summary>
        /// Sends all Models in one request and passes the entities the server returns on to
        /// onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<IList<StockIssueFullDTO>> onSaved)
        {
            this.DataService.DispatchRequest<SaveStockIssueListRequest, StockIssueListResponse>(
            new SaveStockIssueListRequest()
            {
                Entities = this.Models
            }, response =>
            {
                onSaved(response.Entities);
            });
        }

        /// <summary>
        /// Base handling runs first, then a ReceiveStockEvent carrying true is published, then
        /// issue notes are printed.
        /// </summary>
        protected override void OnSaved(IList<StockIssueFullDTO> entities)
        {
            base.OnSaved(entities);
            this.EventAggregator.GetEvent<Infrastructure.Events.ReceiveStockEvent>().Publish(true);
            // Issue notes are printed for the ids the server returns, only after a successful
            // save.
            this._printService.PrintIssueNote(entities.Select(x => x.Id).ToList());
        }

        /// <summary>
        /// Exposed as the non-generic interface for view triggers; EditSelectedLocationQuantity
        /// raises it with an Int32 Content.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get
            {
                return _editQuantityRequest;
            }
        }

        public IInteractionRequest AddBatchNoRequest
        {
            get
            {
                return _addBatchNoRequest;
            }
        }

        /// <summary>
        /// Raised after every scan result, valid or not, from OnPickListScanned.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

		private DelegateCommand _scanCommand;
		private DelegateCommand _pickListLookupCommand;
		private String _scannedCode;
		private String _scanMessage;
		private Boolean _isScanFocused;
		private String _displayScanCode;
		private ScanStatusEnum? _scanStatus;
		private ScanStockItemResultDTO scanResult;
		private DelegateCommand _editQuantityCommand;
		private DelegateCommand _editQuantityForSelectedLocationCommand;
		private DelegateCommand _editStockLocCommand;
		private readonly InteractionRequest<Confirmation> _editQuantityRequest;
		private DelegateCommand _togglePrimaryAlternateLocCommand;
		private readonly InteractionRequest<Confirmation> _addBatchNoRequest;
		private DelegateCommand _removeStockCommand;
		private DelegateCommand _changeIssueToLocationCommand;
		private DelegateCommand _addStockCommand;
		private DelegateCommand _issuePickListCommand;
		private DelegateCommand _closeCommand;
        private Services.IStockIssuePrintService _printService;
		private String _operator;
		/// <summary>
		/// Assigned through the field in InitViewData and later only changed by adding issues.
		/// </summary>
		private ObservableCollection<StockIssueFullDTO> _issueList;
		private ObservableCollection<IssueStockViewModel> _issueStockList;
		private ObservableCollection<StoreLocationViewModel> _storeLocationList;
		private StockIssueFullDTO _selectedIssue;
		private IssueStockViewModel _selectedIssueStock;
		private StoreLocationViewModel _selectedIssueStockStoreLocation;
		/// <summary>
		/// The region context object itself, since a cast with as does not copy it; destination
		/// changes made on this screen are written into that shared object.
		/// </summary>
		private QuickIssueLocationDTO _issueLocation;
	}
}
