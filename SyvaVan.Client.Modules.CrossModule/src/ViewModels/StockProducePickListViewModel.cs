/*
 * Drives a screen that builds a stock pick list for one store area: the operator scans or looks up
 * stock items, chooses the store locations and quantities to issue from, then saves the list as
 * pending or produces it as processed and prints it. Scanned codes go to the data service with the
 * area id. A valid item opens a location popup whose result comes back as an event-aggregator
 * event and becomes or replaces a line in IssueStocks. An existing pending or processed list can
 * be looked up, locked and loaded instead of the current one. IsDirty, EditingPickList, the
 * selected line and the model's status decide which commands can run, so their setters re-raise
 * CanExecuteChanged.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.CrossModule.Interactivity;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation;
using System.Windows;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IStockProducePickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockProducePickListViewModel : AddEditViewModel<StockIssueFullDTO>, IStockProducePickListViewModel
    {
        /// <summary>
        /// Holds the code after ScanValueApplyModifier has run, so it can differ from the raw value
        /// given to the ScannedCode setter.
        /// </summary>
        private string _scannedCode;
        private string _scanMessage;
        /// <summary>
        /// Unique code of the item or pick list returned by the last scan, or empty when the
        /// response held none.
        /// </summary>
        private string _displayScanCode;
        private bool _isScanFocused;
        private ScanStatusEnum? _scanStatus;

        private DelegateCommand _scanCommand;
        private DelegateCommand _stockItemLookupCommand;

        private ScanStockItemResultDTO scanResult = new ScanStockItemResultDTO();

        /// <summary>
        /// Line whose store locations are listed in StoreLocations; changing it rebuilds that list.
        /// </summary>
        private IssueStockViewModel _selectedIssueStock;
        private StoreLocationViewModel _selectedIssueStockStoreLocation;

        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _editQuantityForSelectedLocationCommand;
        private DelegateCommand _editStockCommand;
        private DelegateCommand _editSelectedStockCommand;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;

        private DelegateCommand _removeStockCommand;

        private DelegateCommand _producePickListCommand;

        private DelegateCommand _closeCommand;

        private DelegateCommand _cancelPickListCommand;
        private DelegateCommand _reprintPickListCommand;
        private DelegateCommand _saveInProgressCommand;
        private DelegateCommand _editExistingPickListCommand;

        private IStockIssuePrintService _printService;

        private string _operator;

        private bool _isDirty;
        /// <summary>
        /// Text shown for the list being edited: "New" after InitViewData, or the unique code of a
        /// loaded pick list.
        /// </summary>
        private string _editingPickList;
        private ObservableCollection<IssueStockViewModel> _issueStocks;
        private ObservableCollection<StoreLocationViewModel> _storeLocations;

        /// <summary>
        /// Area the pick list issues from, taken from the navigation "id" parameter; it goes into
        /// every stock search, lookup filter, pick-list request and new model.
        /// </summary>
        private Guid _fromAreaLocationId;
        private string _fromAreaLocationName;

        #region Commands

        public ICommand StockItemScanCommand { get { return _scanCommand; } }
        public ICommand StockItemLookupCommand { get { return _stockItemLookupCommand; } }
        public ICommand EditQuantityCommand { get { return _editQuantityCommand; } }
        public ICommand EditStockCommand { get { return _editStockCommand; } }
        public ICommand EditSelectedStockCommand { get { return _editSelectedStockCommand; } }
        public ICommand EditQuantityForSelectedLocationCommand { get { return _editQuantityForSelectedLocationCommand; } }
        public ICommand RemoveStockCommand { get { return _removeStockCommand; } }
        public ICommand ProducePickListCommand { get { return _producePickListCommand; } }
        public ICommand ReprintPickListCommand { get { return _reprintPickListCommand; } }
        public ICommand EditExistingPickListCommand { get { return _editExistingPickListCommand; } }
        public ICommand CancelPickListCommand { get { return _cancelPickListCommand; } }
        public ICommand CloseCommand { get { return _closeCommand; } }
        public ICommand SaveInProgressCommand { get { return _saveInProgressCommand; } }

        #endregion

        #region Binding Properties

        public string Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    base.RaisePropertyChanged(() => this.Operator);
                }
            }
        }

        public string StockAreaLocation
        {
            // Read-only; it returns the area name read from the navigation context in
            // OnNavigatedToView.
            get { return _fromAreaLocationName; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier may change the code and may ask for an automatic scan. The
                    // change check above compares the raw value, not the modified code.
                    var scanValue = this.AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = scanValue.Code;
                    base.RaisePropertyChanged(() => this.ScannedCode);

                    if (scanValue.IsAutoEnter)
                    {
                        // The stored code is already set, so GetStockRequest sends it at once, as
                        // if the operator had pressed enter.
                        this.StockItemScanCommand.Execute(null);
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
                    base.RaisePropertyChanged(() => this.ScanStatus);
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
                    base.RaisePropertyChanged(() => this.ScanMessage);
                }
            }
        }

        public string DisplayScanCode
        {
            get { return _displayScanCode; }
            set
            {
                if (_displayScanCode != value)
                {
                    _displayScanCode = value;
                    base.RaisePropertyChanged(() => this.DisplayScanCode);
                }
            }
        }

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    base.RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set 
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    base.RaisePropertyChanged(() => this.IsDirty);
                    // IsReprint depends on _isDirty, so views bound to it are told to re-read it.
                    base.RaisePropertyChanged(() => this.IsReprint);

                    // These four commands test IsDirty in their CanExecute methods, so they must
                    // be re-queried whenever it flips.
                    _editExistingPickListCommand.RaiseCanExecuteChanged();
                    _reprintPickListCommand.RaiseCanExecuteChanged();
                    _saveInProgressCommand.RaiseCanExecuteChanged();
                    _producePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string EditingPickList
        {
            get { return _editingPickList; }
            set
            {
                if (_editingPickList != value)
                {
                    _editingPickList = value;
                    base.RaisePropertyChanged(() => this.EditingPickList);
                    base.RaisePropertyChanged(() => this.IsReprint);

                    _cancelPickListCommand.RaiseCanExecuteChanged();
                    _reprintPickListCommand.RaiseCanExecuteChanged();
                    _editExistingPickListCommand.RaiseCanExecuteChanged();
                    _saveInProgressCommand.RaiseCanExecuteChanged();
                    _producePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsReprint
        {
            get 
            {
                // True only for a clean, saved, processed list. Example: a loaded list with a
                // unique code and status Processed is reprintable until any edit sets IsDirty.
                return !_isDirty && this.Model != null &&
                       !String.IsNullOrEmpty(this.Model.UniqueCode) &&
                       this.Model.Status == StockIssueStatusEnum.Processed; 
            }
        }

        public IssueStockViewModel SelectedIssueStock
        {
            get { return _selectedIssueStock; }
            set 
            {
                if (_selectedIssueStock != value)
                {
                    _selectedIssueStock = value;

                    // Rebuilds StoreLocations before the change events below, so the view reads
                    // the new line's locations.
                    this.UpdateStoreLocationSelection();

                    base.RaisePropertyChanged(() => this.SelectedIssueStock);
                    base.RaisePropertyChanged(() => this.StoreLocations);
                    // Edit and remove need a selected line, and the save and produce checks are
                    // re-run as well.
                    _editStockCommand.RaiseCanExecuteChanged();
                    _removeStockCommand.RaiseCanExecuteChanged();
                    _saveInProgressCommand.RaiseCanExecuteChanged();
                    _producePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public StoreLocationViewModel SelectedIssueStockStoreLocation
        {
            get { return _selectedIssueStockStoreLocation; }
            set 
            {
                if (_selectedIssueStockStoreLocation != value)
                {
                    _selectedIssueStockStoreLocation = value;
                    base.RaisePropertyChanged(() => this.SelectedIssueStockStoreLocation);
                    // CanEditQuantity depends on this selection and on whether the location is
                    // primary.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<IssueStockViewModel> IssueStocks
        {
            get { return _issueStocks; }
            set
            {
                if (_issueStocks != value)
                {
                    _issueStocks = value;
                    base.RaisePropertyChanged(() => this.IssueStocks);

                    // The save and produce checks count the lines, so a new collection means
                    // re-querying them. Adding to or removing from the same collection does not
                    // pass through here.
                    _saveInProgressCommand.RaiseCanExecuteChanged();
                    _producePickListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<StoreLocationViewModel> StoreLocations
        {
            get { return _storeLocations; }
            set
            {
                if (_storeLocations != value)
                {
                    _storeLocations = value;
                    base.RaisePropertyChanged(() => this.StoreLocations);
                }
            }
        }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Raised at the end of each scan so the view can react, for example by clearing or
        /// refocusing its scan box.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #endregion

        [ImportingConstructor]
        public StockProducePickListViewModel(IStockIssuePrintService printService)
        {
            _scanCommand = new DelegateCommand(this.GetStockRequest);
            _stockItemLookupCommand = new DelegateCommand(this.StockItemLookup);
            
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            _editQuantityCommand = new DelegateCommand(this.EditQuantity, this.CanEditQuantity);
            _editQuantityForSelectedLocationCommand = new DelegateCommand(this.EditSelectedLocationQuantity);
            _editStockCommand = new DelegateCommand(this.EditStock, this.CanEditStock);
            _editSelectedStockCommand = new DelegateCommand(this.EditSelectedStock);
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            
            _removeStockCommand = new DelegateCommand(this.RemoveStock, this.CanRemoveStock);
            
            _producePickListCommand = new DelegateCommand(this.ProducePickList, this.CanProducePickList);

            _editExistingPickListCommand = new DelegateCommand(this.EditExistingPickList, this.CanEditExistingPickList);
            _cancelPickListCommand = new DelegateCommand(this.CancelPickList, this.CanCancelPickList);
            _closeCommand = new DelegateCommand(this.Close);
            _reprintPickListCommand = new DelegateCommand(this.Reprint, this.CanReprint);
            _saveInProgressCommand = new DelegateCommand(this.SaveInProgressPickList, this.CanSavePickList);

            _printService = printService;

            // The validator is created here and not stored.
            var validator = new IssueValidator();
        }

        private void UpdateStoreLocationSelection()
        {
            // Locations are listed primary first, since OrderByDescending on a bool puts true
            // before false. Each row starts with the quantity already stored on its DTO.
            if (this.SelectedIssueStock != null)
            {
                this.StoreLocations = new ObservableCollection<StoreLocationViewModel>();
                foreach (var location in this.SelectedIssueStock.Stock.StoreLocations.OrderByDescending(x => x.IsPrimary))
                {
                    this.StoreLocations.Add(new StoreLocationViewModel(location, location.IssueQuantity));
                }
            }
            else
            {
                // With no selected line the location list is cleared to null rather than left
                // empty.
                this.StoreLocations = null;
            }
        }

        /// <summary>
        /// Returns true when any line is short and tells the operator which ones. A line counts as
        /// short when any of its store locations issues more than it has left, for example 7 issued
        /// against 5 remaining.
        /// </summary>
        private bool CheckStockLevel()
        {
            var hasLevelLow = false;
            var message = "Required quantity for following stock(s) is no longer available at selected store location(s): ";

            foreach (var issueStock in this.IssueStocks)
            {

                if (issueStock.Level == StockFilterTypeEnum.LEVEL_LOW)
                {
                    hasLevelLow = true;
                    message += Environment.NewLine + issueStock.Stock.UniqueCode + " - " + issueStock.Stock.StockDescription;
                }
            }

            if (hasLevelLow == true)
            {
                message += Environment.NewLine + Environment.NewLine + "Please select from available store location(s).";
                // The notification only informs; its callback does nothing, and callers decide
                // what to do with the returned flag.
                base.RaiseNotificationRequest("Stock not available", message, () => { });
            }

            return hasLevelLow;
        }

        private void StockItemLookup()
        {
            // Subscribes before opening the popup, and the handler unsubscribes itself, so each
            // lookup handles exactly one selection.
            base.EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Subscribe(this.StockItemSelectedFromLookup);
            // The lookup is limited to items in this screen's area.
            var selectionFilter = new StockItemLookupFilterDTO { AreaLocationId = _fromAreaLocationId};
            this.NavigateToView("PopupRegion", "ScanStockItemLookUpView", null, selectionFilter);
        }

        private void StockItemSelectedFromLookup(StockItemLookupDTO dto)
        {
            base.EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Unsubscribe(this.StockItemSelectedFromLookup);
            // A null result means the popup closed without a choice, and nothing is scanned.
            if (dto != null)
            {
                // The modifier is applied without its auto-enter, so only the Execute below scans.
                _scannedCode = this.AuthorizationService.ScanValueApplyModifier(dto.UniqueCode).Code;
                base.RaisePropertyChanged(() => this.ScannedCode);
                this.StockItemScanCommand.Execute(null);
            }
        }


        private void GetStockRequest()
        {
            // Blank or whitespace codes are ignored. The search result arrives asynchronously
            // through the callback.
            if (!String.IsNullOrWhiteSpace(this.ScannedCode))
            {
                base.DataService.DispatchRequest<SearchStockForIssueRequest, StockForIssueSearchResponse>(
                   new SearchStockForIssueRequest { ScannedCode = this.ScannedCode, AreaLocationId = _fromAreaLocationId }
               , response =>
               {
                   this.OnStockScanned(response.ScanStockItemResult);
               });
            }
        }

        private void OnStockScanned(ScanStockItemResultDTO entity)
        {
            // Status, warning and displayed code are shown for every result, whether valid or not.
            // For a non-valid result nothing else happens, and the code stays in the scan box.
            this.ScanStatus = entity.Status;
            this.ScanMessage = entity.Warning;
            this.DisplayScanCode = entity.StockItem == null ? String.Empty : entity.StockItem.UniqueCode;

            if (entity.Status == ScanStatusEnum.Valid)
            {
                this.ScanMessage = "OK";
                // Cleared through the setter so the box is empty for the next scan.
                this.ScannedCode = String.Empty;

                // An existing line is matched by StockId, the same key that Equals and
                // GetHashCode compare.
                var alreadyExist = this.IssueStocks.Where(x => x.Stock.StockId == entity.StockItem.Id).FirstOrDefault();
                if (alreadyExist == null)
                {
                    // A new item starts with no store locations and a quantity of 0. It is not
                    // added to IssueStocks here; it is added only when the location popup returns
                    // a result.
                    var issueStock = new IssueStockDTO
                                        {
                                            StockId = entity.StockItem.Id,
                                            StockDescription =  entity.StockItem.Description,
                                            ManufacturerName = entity.StockItem.ManufacturerName,
                                            UniqueCode = entity.StockItem.UniqueCode,
                                            SupplierName = entity.StockItem.SupplierName,
                                            StoreLocations = new List<IssueStockStoreLocationDTO>()
                                        };

                    alreadyExist = new IssueStockViewModel(issueStock, 0);
                    this.SelectStoreLocation(alreadyExist);
                }
                else
                {
                    // Rescanning an item already on the list asks first. Accepting reopens the
                    // location popup for that line, and declining just ends the scan.
                    this.RaiseConfirmInteractionRequest(
                        "Stock already included", 
                        "Stock is already added to pick list. Do you wish to override it?",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                this.SelectStoreLocation(alreadyExist);
                            }
                            else
                            {
                                this.EndScanProcess();
                            }
                        });
                }
            }

        }

        /// <summary>
        /// Opens the location popup for one line, passing the area name and id as query values and
        /// the line's DTO as the navigation item. The chosen locations return through
        /// OnStoreLocationSelected.
        /// </summary>
        private void SelectStoreLocation(IssueStockViewModel issueStock)
        {
            var uriQuery = new UriQuery();
            uriQuery.Add("LocationName", _fromAreaLocationName);
            uriQuery.Add("id", _fromAreaLocationId.ToString());

            base.EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Subscribe(this.OnStoreLocationSelected);
            base.NavigateToView("PopupRegion", "SelectPickListStoreLocationView", uriQuery, issueStock.Stock);
        }

        private void OnStoreLocationSelected(IssueStockDTO issueStock)
        {
            // Unsubscribes first so this popup's result is handled once, even if the event is
            // published again later.
            base.EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Unsubscribe(this.OnStoreLocationSelected);

            // A null DTO or a DTO without store locations is treated as a cancelled popup. Only
            // the scan is ended.
            if (issueStock != null && issueStock.StoreLocations != null)
            {
                var issuestockVM = this.IssueStocks.Where(x => x.Stock.StockId == issueStock.StockId).FirstOrDefault();
                if (issuestockVM != null)
                {
                    issuestockVM.Stock = issueStock;
                    // The total counts primary locations only. Example: primary rows issuing 3 and
                    // 4 plus a non-primary row issuing 2 give 7.
                    issuestockVM.TotalQuantity = issueStock.StoreLocations.Where(x => x.IsPrimary == true).Sum(l => l.IssueQuantity);
                }
                else
                {
                    issuestockVM = new IssueStockViewModel(issueStock, issueStock.StoreLocations.Where(x => x.IsPrimary == true).Sum(l => l.IssueQuantity));
                    this.IssueStocks.Add(issuestockVM);
                }

                this.SelectedIssueStock = issuestockVM;
                // Called explicitly because, when the edited line was already selected, the
                // SelectedIssueStock setter returns early and would not refresh the locations from
                // the replaced DTO.
                this.UpdateStoreLocationSelection();
                this.IsDirty = true;
                // Raised here because IsDirty may already be true and IssueStocks.Add does not
                // pass through the collection setter, so neither would re-query this command.
                _producePickListCommand.RaiseCanExecuteChanged();
                
            }

            this.EndScanProcess();           
        }

        /// <summary>
        /// Ends every scan path: it notifies the view and returns focus to the scan box so the next
        /// scan can be read.
        /// </summary>
        private void EndScanProcess()
        {
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        private bool CanEditStock()
        {
            return this.SelectedIssueStock != null;
        }

        /// <summary>
        /// Guards direct calls with the same rule the command uses, then reopens the location popup
        /// for the selected line.
        /// </summary>
        private void EditStock()
        {
            if (!this.CanEditStock())
            {
                throw new System.InvalidOperationException();
            }

            this.EditSelectedStock();
        }

        private void EditSelectedStock()
        {
            // Has no CanExecute of its own. With no selected line it would pass null into
            // SelectStoreLocation.
            this.SelectStoreLocation(this.SelectedIssueStock);
        }

        private bool CanEditQuantity()
        {

            // Quantities can be edited from the location list only on primary locations, the ones
            // counted in a line's total.
            return this.SelectedIssueStockStoreLocation != null && this.SelectedIssueStockStoreLocation.Location.IsPrimary == true;
        }

        private void EditQuantity()
        {
            if (!this.CanEditQuantity())
            {
                throw new System.InvalidOperationException();
            }

            this.EditSelectedLocationQuantity();
        }

        /// <summary>
        /// Unlike EditQuantity, this path does not require the location to be primary. It returns
        /// without doing anything when no location is selected.
        /// </summary>
        private void EditSelectedLocationQuantity()
        {
            if (this.SelectedIssueStockStoreLocation == null)
            {
                return;
            }

            _editQuantityRequest.Raise(
               new Confirmation
               {
                   Title = "Edit Quantity"
                    
                   , Content = new EditQuantityParams 
                   {
                       MaxQuantity = this.SelectedIssueStockStoreLocation.Location.RemainingQuantity,
                       Quantity = this.SelectedIssueStockStoreLocation.IssueQuantity <= this.SelectedIssueStockStoreLocation.Location.RemainingQuantity ? this.SelectedIssueStockStoreLocation.IssueQuantity : this.SelectedIssueStockStoreLocation.Location.RemainingQuantity
                   }
               },
               confirmation =>
               {
                   if (confirmation.Confirmed == true)
                   {
                       var result = (EditQuantityParams)confirmation.Content;
                       // The new quantity is written to the row view model and to the matching DTO
                       // location, found by RecieveStockId, so the line's Level and the saved DTO
                       // both see it.
                       this.SelectedIssueStockStoreLocation.IssueQuantity = result.Quantity;
                       this.SelectedIssueStock.Stock.StoreLocations
                           .Where(x => x.RecieveStockId == this.SelectedIssueStockStoreLocation.Location.RecieveStockId)
                           .FirstOrDefault().IssueQuantity = result.Quantity;

                       // The total is summed again over primary locations, which also re-raises
                       // the line's Level.
                       this.SelectedIssueStock.TotalQuantity = this.SelectedIssueStock.Stock.StoreLocations.Where(x => x.IsPrimary == true).Sum(x => x.IssueQuantity);

                       this.IsDirty = true;


                   }

                   // Focus returns to the scan box whether the dialog was confirmed or not.
                   this.IsScanFocused = true;
               });
        }

        private bool CanRemoveStock()
        {
            return this.SelectedIssueStock != null;
        }

        private void RemoveStock()
        {
            if (!this.CanRemoveStock())
            {
                throw new System.InvalidOperationException();
            }

            this.RaiseConfirmInteractionRequest("Remove Stock?", "Are you sure you wish to remove the selected stock?", c =>
                {
                    if (c == true)
                    {
                        // Remove matches by the overridden Equals, that is by StockId.
                        this.IssueStocks.Remove(this.SelectedIssueStock);
                        this.IsDirty = true;
                    }              
                    
                    this.IsScanFocused = true;
                });
        }

        private bool CanProducePickList()
        {
            // Producing needs at least one line and either unsaved changes or a loaded list still
            // Pending. Example: a clean loaded list with two lines can be produced if it is
            // Pending, but not if it is Processed.
            if (IsDirty || (this.Model != null && this.Model.Status == StockIssueStatusEnum.Pending))
            {
                if (this.IssueStocks != null)
                {
                    return this.IssueStocks.Count > 0;
                }
            }

            return false;
        }

        private void ProducePickList()
        {
            // Any line with a total of 0 blocks producing, and nothing is saved.
            var qtyZeroStocks = this.IssueStocks.Where(x => x.TotalQuantity == 0).ToList();
            if (qtyZeroStocks != null && qtyZeroStocks.Count > 0)
            {
                this.RaiseNotificationRequest("Stock Quantity", "Stock selected quantity must be greater than 0.", () => { });
                return;
            }

            // Short stock also blocks producing. CheckStockLevel has already shown the list of
            // affected items.
            if (!this.CheckStockLevel())
            {
                IList<IssueStockDTO> issueStocks = new List<IssueStockDTO>();
                foreach (IssueStockViewModel issueStockVM in this.IssueStocks)
                {
                    issueStocks.Add(issueStockVM.Stock);
                }

                // The model's lines are replaced with the line DTOs, which carry the per-location
                // issue quantities.
                this.Model.IssueStocks = issueStocks.ToList();
                this.Model.Status = StockIssueStatusEnum.Processed;

                // The model is saved as Processed, and OnSaved prints it once the response
                // returns.
                base.Save();
            }
        }

        private bool CanEditExistingPickList()
        {
            // Loading another list is allowed only when there are no unsaved changes, so edits are
            // never silently replaced.
            return !this.IsDirty;
        }

        private void EditExistingPickList()
        {
            if (!this.CanEditExistingPickList())
            {
                throw new System.InvalidOperationException();
            }

            this.PickListLookup();
        }

        private void PickListLookup()
        {
            // Subscribe before navigating, as in StockItemLookup. Only Pending and Processed lists
            // of this area are offered.
            base.EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>().Subscribe(this.PickListSelectedFromLookup);
             
            IList<StockIssueStatusEnum> statuses = new List<StockIssueStatusEnum>();
            statuses.Add(StockIssueStatusEnum.Pending);
            statuses.Add(StockIssueStatusEnum.Processed);

            var selectionFilter = new StockIssueFilterDTO { StatusList = statuses, FromLocationId = _fromAreaLocationId };
            this.NavigateToView("PopupRegion", "ScanPickListLookUpView", null, selectionFilter);
        }

        private void PickListSelectedFromLookup(StockIssueHeaderDTO dto)
        {
            base.EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>().Unsubscribe(this.PickListSelectedFromLookup);
            if (dto != null)
            {
                GetPickList(dto.UniqueCode);
            }
        }

        /// <summary>
        /// Fetches the scan result for a chosen pick list code, limited to Pending and Processed
        /// lists of this area, and passes it on to OnPickListScanned.
        /// </summary>
        private void GetPickList(string selectedCode)
        {
            IList<StockIssueStatusEnum> statuses = new List<StockIssueStatusEnum>();
            statuses.Add(StockIssueStatusEnum.Pending);
            statuses.Add(StockIssueStatusEnum.Processed);

            base.DataService.DispatchRequest<GetScannedPickListRequest, ScannedPickListResponse>(
                new GetScannedPickListRequest { UniqueCode = selectedCode, AreaLocationId = _fromAreaLocationId , StatusList = statuses.ToList()}
            , response =>
            {
                this.OnPickListScanned(response.ScanPickListResult);
            });
        }

        private void OnPickListScanned(ScanPickListResultDTO entity)
        {
            this.ScanStatus = entity.Status;
            this.ScanMessage = entity.Warning;
            this.DisplayScanCode = entity.Issue == null ? String.Empty : entity.Issue.UniqueCode;

            if (entity.Status == ScanStatusEnum.Valid)
            {
                this.ScanMessage = "OK";
                // The current list is released before the chosen one is locked. The full list is
                // loaded only after the lock response arrives.
                this.ReleaseExistingIssue();
                this.LockUnlockIssue(entity.Issue.Id, () =>
                {
                    this.GetFullPickList(entity.Issue.Id);
                });
            }

            //end scan process
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        private void ReleaseExistingIssue()
        {
            // A model without a unique code has not been saved, so there is nothing to release.
            if (!String.IsNullOrEmpty(this.Model.UniqueCode))
            {
                this.LockUnlockIssue(this.Model.Id, () => { });
            }
        }

        private void GetFullPickList(Guid id)
        {
            base.DataService.DispatchRequest<GetIssueRequest, StockIssueResponse>(
                new GetIssueRequest { EntityId = id }
            , response =>
            {
                // The loaded entity replaces the model, and each line's starting total is its
                // stored QuantityRequired.
                this.Model = response.Entity;
                this.IssueStocks.Clear();
                foreach (var issueStock in response.Entity.IssueStocks)
                {
                    this.IssueStocks.Add(new IssueStockViewModel(issueStock, issueStock.QuantityRequired));
                }

                // A freshly loaded list counts as clean. Setting EditingPickList re-queries the
                // commands that depend on the loaded list.
                this.IsDirty = false;
                this.EditingPickList = this.Model.UniqueCode;

                // Warns straight away if stock has run short since the list was saved. The result
                // is not used here.
                this.CheckStockLevel();
            });
        }

        private bool CanSavePickList()
        {
            // Saving in progress needs unsaved changes and at least one line.
            return this.IsDirty && this.IssueStocks != null && this.IssueStocks.Count > 0;
        }

        /// <summary>
        /// Saves the lines as Pending without the zero-quantity and stock-level checks, and OnSaved
        /// does not print Pending lists.
        /// </summary>
        private void SaveInProgressPickList()
        {
            IList<IssueStockDTO> issueStocks = new List<IssueStockDTO>();
            foreach (IssueStockViewModel issueStockVM in this.IssueStocks)
            {
                issueStocks.Add(issueStockVM.Stock);
            }

            this.Model.IssueStocks = issueStocks.ToList();
            this.Model.Status = StockIssueStatusEnum.Pending;

            base.Save();
        }

        private bool CanCancelPickList()
        {
            // Only a saved list, one with a unique code, can be cancelled.
            return this.Model != null && !String.IsNullOrEmpty(this.Model.UniqueCode);
        }

        private void CancelPickList()
        {
            if (!this.CanCancelPickList())
            {
                throw new System.InvalidOperationException();
            }

            this.RaiseConfirmInteractionRequest("Cancel PickList?", "Are you sure you wish to cancel pickList?", c =>
            {
                if (c == true)
                {
                    this.Cancel();
                }
            });

        }

        /// <summary>
        /// Sends the cancel request for the current model and leaves the screen when the response
        /// arrives.
        /// </summary>
        private void Cancel()
        {
            base.DataService.DispatchRequest<CancelStockIssueRequest, EmptyResponse>(
                new CancelStockIssueRequest { EntityId = this.Model.Id }
               , response =>
               {
                   this.GoBack();
               });
            
        }

        private void Close()
        {
            // Unsaved changes need confirmation before they are discarded. Declining keeps the
            // screen open.
            if (this.IsDirty == true)
            {
                this.RaiseConfirmInteractionRequest(
                   "Close ?",
                   "Changes have been made to the picklist." + Environment.NewLine + "Do you wish to discard these changes?",
                   c =>
                   {
                       if (c)
                       {
                           this.OnCancelButtonSelected();
                       }
                   });
            }
            else
            {
                this.OnCancelButtonSelected();
            }
        }

        private bool CanReprint()
        {
            return IsReprint;
        }

        private void Reprint()
        {
            if (!this.CanReprint())
            {
                throw new System.InvalidOperationException();
            }

            // The list is locked or unlocked first, then the screen is left and the current model
            // is printed, all after the response arrives.
            if (this.IsDirty == false)
            {
                this.LockUnlockIssue(this.Model.Id, () =>
                {
                    this.GoBack();
                    _printService.ProducePickList(this.Model);
                });
            }
        }

        /// <summary>
        /// Sends a lock/unlock request carrying only the issue id. The callback runs once the
        /// response arrives, whatever the response contains.
        /// </summary>
        private void LockUnlockIssue(Guid issueId, Action callback)
        {
            base.DataService.DispatchRequest<LockUnlockIssueRequest, LockUnlockIssueResponse>(
                 new LockUnlockIssueRequest { IssueId = issueId }
                , response =>
                {
                    callback();
                });
        }
 
        protected override void InitViewData()
        {
            // Calls the base class's version of CreateDefaultModel rather than this class's
            // override.
            base.CreateDefaultModel();

            this.IssueStocks = new ObservableCollection<IssueStockViewModel>();
            this.ScanMessage = String.Empty;
            // Goes through the setter, so the scan-value modifier runs on the empty string too.
            this.ScannedCode = String.Empty;
            this.ScanStatus = null;
            this.DisplayScanCode = String.Empty;
            this.StoreLocations = new ObservableCollection<StoreLocationViewModel>();
            this.IsDirty = false;
            // Shown as the editing label until a saved list is loaded.
            this.EditingPickList = "New";
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Stored before the base navigation runs, so anything it triggers that reads the area
            // id or name sees this area. Guid.Parse throws if the "id" parameter is missing or not
            // a GUID.
            _fromAreaLocationName = base.GetValueFromContext("LocationName");
            _fromAreaLocationId = Guid.Parse(navigationContext.Parameters["id"]);

            base.OnNavigatedToView(navigationContext, callback);

            this.Operator = this.AuthorizationService.OperatorFullName;
            this.Title = "Create Pick List";
            this.IsScanFocused = true;
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // Goes through the ScannedCode setter, so the scan-value modifier is applied to null.
            this.ScannedCode = null;
        }

        protected override void CreateDefaultModel()
        {
            // A new list issues from this screen's area and starts with an empty line list.
            var newModel = new StockIssueFullDTO { IssueFromLocationId = _fromAreaLocationId, IssueFromLocation = _fromAreaLocationName };
            newModel.IssueStocks = new List<IssueStockDTO>();
            this.Model = newModel;
        }
        
        public override bool CanSave()
        {
            // Saving is allowed only for operators with the CanCreateStockIssue permission.
            return base.AuthorizationService.HasPermission(PermissionEnum.CanCreateStockIssue);
        }

        protected override void DispatchSaveRequest(System.Action<StockIssueFullDTO> onSaved)
        {
            // Sends the whole model, and passes the saved entity from the response to onSaved.
            base.DataService.DispatchRequest<SaveStockPickListRequest, StockIssueResponse>(
                new SaveStockPickListRequest { Entity = this.Model }
               , response =>
               {
                   onSaved(response.Entity);
               });
        }

        protected override void OnSaved(StockIssueFullDTO entity)
        {
            base.OnSaved(entity);

            // Only produced lists are printed; lists saved in progress are not.
            if (entity.Status == StockIssueStatusEnum.Processed)
            {
                _printService.ProducePickList(entity);
            }
             
        }

        protected override void OnCancelButtonSelected()
        {
            if (this.Model != null)
            {
                // A model with a non-empty id exists on the server, so it is released through the
                // lock/unlock request before the base cancel runs. The return below keeps the base
                // cancel from running twice.
                if (this.Model.Id != default(Guid))
                {
                    this.LockUnlockIssue(this.Model.Id, () => 
                    {
                        base.OnCancelButtonSelected();
                    }
                    );
                    return;
                }
            }

            base.OnCancelButtonSelected();
        }

        /// <summary>
        /// Wraps one store location of the selected line for the location list, with its own issue
        /// quantity that edits keep in step with the DTO.
        /// </summary>
        public sealed class StoreLocationViewModel : NotificationObject
        {
            private IssueStockStoreLocationDTO _location;

            private int _quantity;

            public StoreLocationViewModel(IssueStockStoreLocationDTO location, int quantity)
            {
                _location = location;
                _quantity = quantity;
            }

            public IssueStockStoreLocationDTO Location { get { return _location; } }

            public int IssueQuantity
            {
                get { return _quantity; }
                set
                {
                    if (_quantity != value)
                    {
                        _quantity = value;
                        base.RaisePropertyChanged(() => this.IssueQuantity);
                    }
                }
            }

            public StockFilterTypeEnum Level
            {
                get
                {
                    // Short when this row issues more than the location has left. Example: 5
                    // remaining and 6 issued gives LEVEL_LOW, while 5 issued gives LEVEL_OK.
                    if (_location.RemainingQuantity - this.IssueQuantity < 0)
                    {
                        return StockFilterTypeEnum.LEVEL_LOW;
                    }
                    else
                    {
                        return StockFilterTypeEnum.LEVEL_OK;
                    } 
                }
            }
        }

        /// <summary>
        /// One line of the pick list: the stock DTO with its per-location quantities, plus a total
        /// of the primary quantities shown and checked before producing.
        /// </summary>
        public sealed class IssueStockViewModel : NotificationObject
        {
            private IssueStockDTO _stock;

            private int _quantity;

            public IssueStockViewModel(IssueStockDTO stock, int quantity)
            {
                _stock = stock;
                _quantity = quantity;
            }

            public IssueStockDTO Stock
            {
                get { return _stock; }
                set
                {
                    if (_stock != value)
                    {
                        _stock = value;
                        base.RaisePropertyChanged(() => this.Stock);
                    }
                }
            }

            public int TotalQuantity
            {
                get { return _quantity; }
                set
                {
                    if (_quantity != value)
                    {
                        _quantity = value;
                        base.RaisePropertyChanged(() => this.TotalQuantity);
                        
                        //notify change on level change
                        base.RaisePropertyChanged(() => this.Level);
                    }
                }
            }

            public StockFilterTypeEnum Level
            {
                get
                {
                    // Level is worked out from the DTO's locations, not from TotalQuantity. Any
                    // location issuing more than it has remaining makes the whole line LEVEL_LOW.
                    var lstNegativeLocations = _stock.StoreLocations.Where(s=> s.RemainingQuantity < s.IssueQuantity).ToList();
                    if (lstNegativeLocations != null && lstNegativeLocations.Count > 0)
                    {
                        return StockFilterTypeEnum.LEVEL_LOW;
                    }
                    else
                    {
                        return StockFilterTypeEnum.LEVEL_OK;
                    }                   
                }
            }

            /// <summary>
            /// Two lines are equal when they hold the same StockId, so IssueStocks.Remove and other
            /// collection lookups match by stock, not by reference.
            /// </summary>
            public override bool Equals(object obj)
            {
                IssueStockViewModel issueStockViewModel = obj as IssueStockViewModel;

                if (issueStockViewModel != null)
                {
                    return _stock.StockId.Equals(issueStockViewModel.Stock.StockId);
                }

                return false;
            }

            public override int GetHashCode()
            {
                // Hashes the same StockId that Equals compares, so equal lines always hash alike.
                return _stock.StockId.GetHashCode();
            }
        }
    }
}
