/*
 * Drives a quick stock issue by scanning or looking up stock items, choosing store locations and
 * quantities for each, and saving the result as one issued stock issue. A scan sends a search
 * request for the context's from-location. A successful result opens a store-location popup, and
 * the DTO that popup publishes back is turned into a row of IssueStocks. Popups report back
 * through the event aggregator: each handler subscribes just before navigating and unsubscribes
 * when the event arrives. IssueStock checks quantities and stock levels, fills Model and calls
 * Save, and OnSaved then prints the issue note. The nested view models wrap stock and
 * store-location DTOs and work out whether requested quantities exceed what remains.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule;
using SyvaVan.Client.Modules.CrossModule.Interactivity;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// Add-only view model for a quick issue; editing an existing issue is not supported (see
    /// OnNavigateToViewForEditing).
    /// </summary>
    [Export(typeof(IStockQuickIssueViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockQuickIssueViewModel : AddEditRecordViewModel<StockIssueFullDTO>, IStockQuickIssueViewModel
    {
        #region Private Attributes

        /// <summary>
        /// Scan input as stored after the scan modifier has been applied.
        /// </summary>
        private string _scannedCode;
        private string _scanMessage;
        private bool _isScanFocused;
        private ScanStatusEnum? _scanStatus;
        private DelegateCommand _scanCommand;
        private DelegateCommand _stockItemLookupCommand;
        private readonly ScanStockItemResultDTO scanResult = new ScanStockItemResultDTO();

        /// <summary>
        /// Row whose store locations are shown in StoreLocations; changing it rebuilds that list.
        /// </summary>
        private IssueStockViewModel _selectedIssueStock;
        private StoreLocationViewModel _selectedIssueStockStoreLocation;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _editQuantityForSelectedLocationCommand;
        private DelegateCommand _editStockCommand;
        private DelegateCommand _editSelectedStockCommand;
        /// <summary>
        /// Raised to ask the view for a quantity; the view's answer comes back through the callback
        /// in EditSelectedLocationQuantity.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;

        private DelegateCommand _removeStockCommand;
        private DelegateCommand _quickIssueCommand;
        private IStockIssuePrintService _printService;

        private string _operator;
        private ObservableCollection<IssueStockViewModel> _issueStocks;
        private ObservableCollection<StoreLocationViewModel> _storeLocations;
        /// <summary>
        /// Route of the issue, taken from the region context in OnNavigatedToView; the requests,
        /// the default model and the location properties all read it.
        /// </summary>
        private QuickIssueLocationDTO _quickIssueLocation;
        #endregion

        #region MEF Import and Constructor

        /// <summary>
        /// Commands that have a CanExecute predicate are refreshed by hand from the property
        /// setters that affect them.
        /// </summary>
        [ImportingConstructor]
        public StockQuickIssueViewModel(IStockIssuePrintService printService)
        {
            _scanCommand = new DelegateCommand(GetStockRequest);
            _stockItemLookupCommand = new DelegateCommand(StockItemLookup);
            ScannedCodeValidated = new InteractionRequest<Notification>();

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _editQuantityForSelectedLocationCommand = new DelegateCommand(EditSelectedLocationQuantity);
            _editStockCommand = new DelegateCommand(EditStock, CanEditStock);
            _editSelectedStockCommand = new DelegateCommand(EditSelectedStock);
            _editQuantityRequest = new InteractionRequest<Confirmation>();

            _removeStockCommand = new DelegateCommand(RemoveStock, CanRemoveStock);
            _quickIssueCommand = new DelegateCommand(IssueStock, CanIssueStock);

            _printService = printService;

            new IssueValidator();
        }

        #endregion

        #region Public Properties
        public ICommand StockItemScanCommand
        {
            get { return _scanCommand; }
        }

        public ICommand StockItemLookupCommand
        {
            get { return _stockItemLookupCommand; }
        }

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand EditStockCommand
        {
            get { return _editStockCommand; }
        }

        public ICommand EditSelectedStockCommand
        {
            get { return _editSelectedStockCommand; }
        }

        public ICommand EditQuantityForSelectedLocationCommand
        {
            get { return _editQuantityForSelectedLocationCommand; }
        }

        public ICommand RemoveStockCommand
        {
            get { return _removeStockCommand; }
        }

        public ICommand QuickIssueCommand
        {
            get { return _quickIssueCommand; }
        }

        public string Operator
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
        /// Comes straight from the navigation context, so it needs OnNavigatedToView to have set
        /// _quickIssueLocation.
        /// </summary>
        public string IssueToLocation
        {
            get
            {
                return _quickIssueLocation.ToLocation;
            }
        }

        public string FromLocation
        {
            get
            {
                return _quickIssueLocation.FromLocation;
            }
        }

        /// <summary>
        /// Each new value goes through ScanValueApplyModifier, so the stored code can differ from
        /// what was assigned, including the empty string that OnStockScanned assigns.
        /// </summary>
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                if (_scannedCode != value)
                {
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    // When the modifier flags auto-enter, the scan runs at once without a separate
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

        public string ScanMessage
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

        public IssueStockViewModel SelectedIssueStock
        {
            get
            {
                return _selectedIssueStock;
            }
            // The comparison is by reference (== is not overloaded), so assigning the same row
            // again does nothing.
            set
            {
                if (_selectedIssueStock != value)
                {
                    _selectedIssueStock = value;
                    // Rebuilt before the notifications so the view reads the new row's locations
                    // when StoreLocations changes.
                    UpdateStoreLocationSelection();
                    RaisePropertyChanged(() => SelectedIssueStock);
                    RaisePropertyChanged(() => StoreLocations);
                    _editStockCommand.RaiseCanExecuteChanged();
                    _removeStockCommand.RaiseCanExecuteChanged();
                    _quickIssueCommand.RaiseCanExecuteChanged();
                }
            }
        }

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
                }
            }
        }

        public ObservableCollection<IssueStockViewModel> IssueStocks
        {
            get
            {
                return _issueStocks;
            }
            set
            {
                if (_issueStocks != value)
                {
                    _issueStocks = value;
                    RaisePropertyChanged(() => IssueStocks);
                    _quickIssueCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<StoreLocationViewModel> StoreLocations
        {
            get
            {
                return _storeLocations;
            }
            set
            {
                if (_storeLocations != value)
                {
                    _storeLocations = value;
                    RaisePropertyChanged(() => StoreLocations);
                }
            }
        }

        /// <summary>
        /// Wraps every store-location DTO of the selected row in a StoreLocationViewModel that
        /// starts with that DTO's IssueQuantity. The wrappers share the DTOs, but the quantity is a
        /// copy, so an edit must write to both (see EditSelectedLocationQuantity). With no
        /// selection the list becomes null.
        /// </summary>
        private void UpdateStoreLocationSelection()
        {
            if (SelectedIssueStock != null)
            {
                StoreLocations = new ObservableCollection<StoreLocationViewModel>();

                foreach (var storeLocation in SelectedIssueStock.Stock.StoreLocations)
                {
                    StoreLocations.Add(new StoreLocationViewModel(storeLocation, storeLocation.IssueQuantity));
                }
            }
            else
            {
                StoreLocations = null;
            }
        }

        /// <summary>
        /// Returns true, and shows one notification, when any row has a store location asking for
        /// more than remains. The message lists each such row as "UniqueCode - description" on its
        /// own line. IssueStock saves only when this returns false.
        /// </summary>
        private bool CheckStockLevel()
        {
            bool hasStockLevelOutstanding = false;
            string stockList = "Required quantity for following stock(s) is no longer available at selected store location(s): ";

            foreach (IssueStockViewModel issueStock in IssueStocks)
            {
                if (issueStock.Level == StockFilterTypeEnum.OutOfStock)
                {
                    hasStockLevelOutstanding = true;
                    stockList += Environment.NewLine + issueStock.Stock.UniqueCode + " - " + issueStock.Stock.StockDescription;
                }
            }

            if (hasStockLevelOutstanding)
            {
                stockList += Environment.NewLine + Environment.NewLine + "Please select from available store location(s).";
                RaiseNotificationRequest("Stock not available", stockList, () =>
                {
                });
            }

            return hasStockLevelOutstanding;
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Subscribes before opening the popup so the item picked there reaches
        /// StockItemSelectedFromLookup, which then drops the subscription.
        /// </summary>
        private void StockItemLookup()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Subscribe(StockItemSelectedFromLookup);

            // Searches the context's from-location when it has one, otherwise the operator's stock
            // area, the same rule GetStockRequest uses.
            Guid areaLocationId = _quickIssueLocation.FromLocationId != null ? _quickIssueLocation.FromLocationId.Value : AuthorizationService.StockAreaLocationId.Value;

            StockItemLookupFilterDTO filter = new StockItemLookupFilterDTO { AreaLocationId = areaLocationId };

            NavigateToView(
                "PopupRegion",
                "ScanStockItemLookUpView",
                null,
                filter
                );
        }

        private void StockItemSelectedFromLookup(StockItemLookupDTO dto)
        {
            // Unsubscribed first, so each lookup delivers at most one selection. A null DTO just
            // ends the lookup without scanning.
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Unsubscribe(StockItemSelectedFromLookup);

            if (dto != null)
            {
                // The modifier is applied without its auto-enter, so only the Execute below scans.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(dto.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                StockItemScanCommand.Execute(null);
            }
        }

        /// <summary>
        /// Blank or whitespace codes send no request. The response is handled asynchronously in
        /// OnStockScanned.
        /// </summary>
        private void GetStockRequest()
        {
            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<SearchStockForIssueRequest, StockForIssueSearchResponse>(new SearchStockForIssueRequest()
                {
                    ScannedCode = ScannedCode,
                    AreaLocationId = _quickIssueLocation.FromLocationId ?? AuthorizationService.StockAreaLocationId.Value,
                }, response =>
                {
                    OnStockScanned(response.ScanStockItemResult);
                });
            }
        }

        /// <summary>
        /// Shows the status and warning and clears the input for every result, but only a Success
        /// result goes on to pick store locations.
        /// </summary>
        private void OnStockScanned(ScanStockItemResultDTO entity)
        {
            ScanStatus = entity.Status;
            ScanMessage = entity.Warning;
            ScannedCode = string.Empty;

            if (entity.Status == ScanStatusEnum.Success)
            {
                // Rows are matched by stock description here, while IssueStockViewModel.Equals
                // compares StockId.
                IssueStockViewModel alreadyExist = IssueStocks
                   .Where(x => x.Stock.StockDescription == entity.StockItem.Description)
                   .FirstOrDefault();

                if (alreadyExist == null)
                {
                    IssueStockDTO issueStockDto = new IssueStockDTO
                    {
                        StockId = entity.StockItem.Id,
                        StockDescription = entity.StockItem.Description,
                        ManufacturerName = entity.StockItem.ManufacturerName,
                        UniqueCode = entity.StockItem.UniqueCode,
                        StoreLocations = new List<IssueStockStoreLocationDTO>()
                    };

                    // The new row has no locations and a zero total, and it is not added yet;
                    // OnStoreLocationSelected adds it once the popup returns locations.
                    alreadyExist = new IssueStockViewModel(issueStockDto, 0);
                    SelectStoreLocation(alreadyExist);
                }
                else
                {
                    // Accepting re-opens location selection for the existing row, and its
                    // locations get replaced. Declining only hands focus back to the scan box.
                    RaiseConfirmInteractionRequest(
                        "Stock already included",
                        "Stock is already added to pick list. Do you wish to override it?",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                SelectStoreLocation(alreadyExist);
                            }
                            else
                            {
                                EndScanProcess();
                            }
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Tells the view the scan is done and puts focus back on the scan input for the next item.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Opens the store-location popup for the row's DTO, passing the from-location's name and
        /// id in the query. FromLocationId must have a value: Nullable.Value throws
        /// InvalidOperationException otherwise.
        /// </summary>
        private void SelectStoreLocation(IssueStockViewModel issueStock)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Subscribe(OnStoreLocationSelected);

            UriQuery query = new UriQuery();
            query.Add("LocationName", _quickIssueLocation.FromLocation);
            query.Add("id", _quickIssueLocation.FromLocationId.Value.ToString());

            NavigateToView(
                "PopupRegion",
                "SelectPickListStoreLocationView",
                query,
                issueStock.Stock
            );
        }

        /// <summary>
        /// Handles the DTO published by the store-location popup. A null DTO or null location list
        /// leaves the rows unchanged, but the scan is still ended.
        /// </summary>
        private void OnStoreLocationSelected(IssueStockDTO issueStock)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Unsubscribe(OnStoreLocationSelected);

            if (issueStock != null && issueStock.StoreLocations != null)
            {
                IssueStockViewModel issueStockViewModel = IssueStocks
                   .Where(x => x.Stock.StockDescription == issueStock.StockDescription)
                   .FirstOrDefault();

                // The row total counts primary locations only: primaries issuing 2 and 3 plus a
                // non-primary issuing 4 give 5.
                int totalQuantity = issueStock.StoreLocations
                   .Where(x => x.IsPrimary)
                   .Sum(l => l.IssueQuantity);

                if (issueStockViewModel != null)
                {
                    // The row keeps its identity and takes the returned DTO, so its Level is now
                    // worked out from the new locations.
                    issueStockViewModel.Stock = issueStock;
                    issueStockViewModel.TotalQuantity = totalQuantity;
                }
                else
                {
                    issueStockViewModel = new IssueStockViewModel(issueStock, totalQuantity);
                    IssueStocks.Add(issueStockViewModel);
                }

                // If this row was already selected the setter does nothing (reference check), so
                // the location list is rebuilt explicitly to show the new DTO.
                SelectedIssueStock = issueStockViewModel;
                UpdateStoreLocationSelection();

                _quickIssueCommand.RaiseCanExecuteChanged();
            }
            EndScanProcess();
        }

        private bool CanEditStock()
        {
            return (SelectedIssueStock != null);
        }

        private void EditStock()
        {
            if (!CanEditStock())
            {
                throw new System.InvalidOperationException();
            }

            EditSelectedStock();
        }

        private void EditSelectedStock()
        {
            SelectStoreLocation(SelectedIssueStock);
        }

        /// <summary>
        /// Only primary locations can be edited, which matches the total counting only primary
        /// quantities.
        /// </summary>
        private bool CanEditQuantity()
        {
            return (SelectedIssueStockStoreLocation != null && SelectedIssueStockStoreLocation.Location.IsPrimary);
        }

        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new System.InvalidOperationException();
            }

            EditSelectedLocationQuantity();
        }

        /// <summary>
        /// Called by EditQuantityForSelectedLocationCommand, which has no CanExecute, so a location
        /// must already be selected.
        /// </summary>
        private void EditSelectedLocationQuantity()
        {
            _editQuantityRequest.Raise(new Confirmation()
            {
                Title = "Edit Quantity",
                Content = new EditQuantityParams
                {
                    MaxQuantity = SelectedIssueStockStoreLocation.Location.RemainingQuantity,
                    Quantity = SelectedIssueStockStoreLocation.IssueQuantity <= SelectedIssueStockStoreLocation.Location.RemainingQuantity
                            ? SelectedIssueStockStoreLocation.IssueQuantity
                            : SelectedIssueStockStoreLocation.Location.RemainingQuantity
                }
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    EditQuantityParams editQuantityParams = (EditQuantityParams)confirmation.Content;

                    // Written to the wrapper for display and to the DTO matched by RecieveStockId,
                    // because the totals and the saved issue read the DTOs.
                    SelectedIssueStockStoreLocation.IssueQuantity = editQuantityParams.Quantity;

                    IssueStockStoreLocationDTO currentSelectedIssueStockStoreLocation = SelectedIssueStock.Stock.StoreLocations.Where(x => x.RecieveStockId == SelectedIssueStockStoreLocation.Location.RecieveStockId).FirstOrDefault();
                    currentSelectedIssueStockStoreLocation.IssueQuantity = editQuantityParams.Quantity;

                    // Re-summed from the primary DTOs, so a change of 3 to 6 on one primary
                    // location raises the total by 3. The TotalQuantity setter also refreshes
                    // Level.
                    SelectedIssueStock.TotalQuantity = SelectedIssueStock.Stock.StoreLocations
                       .Where(x => x.IsPrimary)
                       .Sum(x => x.IssueQuantity);
                }
                IsScanFocused = true;
            });
        }

        private bool CanRemoveStock()
        {
            return (SelectedIssueStock != null);
        }

        /// <summary>
        /// The confirmation callback removes the row; Remove finds it through Equals, which
        /// compares StockId.
        /// </summary>
        private void RemoveStock()
        {
            if (!CanRemoveStock())
            {
                throw new System.InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove Stock?", "Are you sure you wish to remove the selected stock?", c =>
            {
                if (c)
                {
                    IssueStocks.Remove(SelectedIssueStock);
                }
            });

            // Runs as soon as the confirmation is raised, not after the answer.
            IsScanFocused = true;
        }

        private bool CanIssueStock()
        {
            return (IssueStocks != null && IssueStocks.Count > 0);
        }

        /// <summary>
        /// Refuses to save while any row totals zero, for example a row whose locations are all
        /// non-primary. It also refuses while CheckStockLevel finds a location asking for more than
        /// remains.
        /// </summary>
        private void IssueStock()
        {
            if (IssueStocks.Any(x => x.TotalQuantity == 0))
            {
                RaiseNotificationRequest("Stock Quantity", "Stock selected quantity must be greater than 0.", () =>
                {
                });
                return;
            }

            if (!CheckStockLevel())
            {
                // The row DTOs, including their store-location quantities, become the issue lines
                // of Model.
                IList<IssueStockDTO> issues = new List<IssueStockDTO>();
                foreach (IssueStockViewModel issue in IssueStocks)
                {
                    issues.Add(issue.Stock);
                }

                Model.IssueStocks = issues.ToList();
                // The issue is saved straight as Issued, going to the context's to-location from
                // its from-location.
                Model.Status = StockIssueStatusEnum.Issued;

                Model.IssueToLocationId = _quickIssueLocation.ToLocationId;
                Model.IssueFromLocationId = _quickIssueLocation.FromLocationId.Value;

                // Save comes from the base class; DispatchSaveRequest and OnSaved below are the
                // parts of saving defined here.
                Save();
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Resets the scan state and starts with an empty list of rows, so CanIssueStock is false
        /// until a row is added.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            IssueStocks = new ObservableCollection<IssueStockViewModel>();
            ScanMessage = string.Empty;
            ScannedCode = string.Empty;
            ScanStatus = null;
            StoreLocations = new ObservableCollection<StoreLocationViewModel>();
        }

        /// <summary>
        /// Quick issues are only ever created, never opened for editing.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            throw new NotSupportedException();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A context that is not a QuickIssueLocationDTO gives null here, and every later read
            // of the location would then fail.
            _quickIssueLocation = navigationContext.NavigationService.Region.Context as QuickIssueLocationDTO;

            Operator = AuthorizationService.OperatorFullName;
            Title = "Quick Issue";
            IsScanFocused = true;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            ScannedCode = null;
        }

        /// <summary>
        /// Starts the issue at the context's from-location with no lines; IssueStock fills in the
        /// lines, the destination and the status.
        /// </summary>
        protected override void CreateDefaultModel()
        {

            StockIssueFullDTO stockIssue = new StockIssueFullDTO
            {
                IssueFromLocationId = _quickIssueLocation.FromLocationId.Value,
                IssueFromLocation = _quickIssueLocation.FromLocation,
                IssueStocks = new List<IssueStockDTO>()
            };

            Model = stockIssue;
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Stock_CreateStockIssue;
        }

        /// <summary>
        /// Sends the single issue as a one-item list and hands the first entity of the response to
        /// onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StockIssueFullDTO> onSaved)
        {
            var entities = new List<StockIssueFullDTO>
            {
                Model
            };

            DataService.DispatchRequest<SaveStockIssueListRequest, StockIssueListResponse>(new SaveStockIssueListRequest
            {
                Entities = entities
            },
            response =>
            {
                onSaved(response.Entities.FirstOrDefault());
            });
        }

        /// <summary>
        /// Publishes ReceiveStockEvent with true, then prints the issue note for the saved issue's
        /// id.
        /// </summary>
        protected override void OnSaved(StockIssueFullDTO entity)
        {
            base.OnSaved(entity);
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(true);

            List<Guid> issueNoteIds = new List<Guid>();
            issueNoteIds.Add(entity.Id);

            _printService.PrintIssueNote(issueNoteIds);
        }
        #endregion

        #region Public Interaction Properties
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Raised by EndScanProcess to tell the view that a scan has finished.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated
        {
            get;
            private set;
        }
        #endregion

        #region ViewModels

        /// <summary>
        /// Wraps one store-location DTO with an editable issue quantity that is held apart from the
        /// DTO's own value.
        /// </summary>
        public sealed class StoreLocationViewModel : NotificationObject
        {
            #region Private Attributes

            private IssueStockStoreLocationDTO _location;

            private int _quantity;

            #endregion

            #region Constructors

            public StoreLocationViewModel(IssueStockStoreLocationDTO location, int quantity)
            {
                _location = location;
                _quantity = quantity;
            }

            #endregion
            #region Public Properties

            public IssueStockStoreLocationDTO Location
            {
                get { return _location; }
            }

            public int IssueQuantity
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
                        RaisePropertyChanged(() => IssueQuantity);
                    }
                }
            }

            /// <summary>
            /// Compares this wrapper's quantity, not the DTO's, with the remaining stock: 3
            /// remaining and 4 to issue gives -1, so OutOfStock. Equal values stay GoodStock.
            /// </summary>
            public StockFilterTypeEnum Level
            {
                get
                {
                    if (_location.RemainingQuantity - IssueQuantity < 0)
                    {
                        return StockFilterTypeEnum.OutOfStock;
                    }

                    return StockFilterTypeEnum.GoodStock;
                }
            }

            #endregion
        }

        /// <summary>
        /// One row of the issue list: a stock DTO plus the total quantity summed from its primary
        /// locations.
        /// </summary>
        public sealed class IssueStockViewModel : NotificationObject
        {
            #region Private Attributes

            private IssueStockDTO _stock;

            private int _quantity;

            #endregion

            #region Constructors

            public IssueStockViewModel(IssueStockDTO stock, int quantity)
            {
                _stock = stock;
                _quantity = quantity;
            }

            #endregion
            #region Public Properties

            public IssueStockDTO Stock
            {
                get
                {
                    return _stock;
                }
                set
                {
                    if (_stock != value)
                    {
                        _stock = value;
                        RaisePropertyChanged(() => Stock);
                    }
                }
            }

            /// <summary>
            /// Setting the total also notifies Level, so the view re-reads the stock state after a
            /// quantity change.
            /// </summary>
            public int TotalQuantity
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
                        RaisePropertyChanged(() => Level);
                    }
                }
            }

            /// <summary>
            /// A row is OutOfStock when any of its store locations, primary or not, asks for more
            /// than remains. A row with no locations is GoodStock.
            /// </summary>
            public StockFilterTypeEnum Level
            {
                get
                {
                    List<IssueStockStoreLocationDTO> storeLocationsOutOfStock = _stock.StoreLocations.Where(s => s.RemainingQuantity < s.IssueQuantity).ToList();

                    if (storeLocationsOutOfStock != null && storeLocationsOutOfStock.Count > 0)
                    {
                        return StockFilterTypeEnum.OutOfStock;
                    }

                    return StockFilterTypeEnum.GoodStock;
                }
            }

            /// <summary>
            /// Two rows are equal when they share a StockId, and GetHashCode uses the same key so
            /// the two stay consistent.
            /// </summary>
            public override bool Equals(object obj)
            {
                IssueStockViewModel issueStockViewModel = obj as IssueStockViewModel;
                if (issueStockViewModel != null)
                {
                    return this._stock.StockId.Equals(issueStockViewModel.Stock.StockId);
                }
                return false;
            }

            public override int GetHashCode()
            {
                return this._stock.StockId.GetHashCode();
            }

            #endregion
        }
        #endregion
    }
}
