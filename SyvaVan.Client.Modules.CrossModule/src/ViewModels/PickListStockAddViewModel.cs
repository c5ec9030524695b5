/*
 * Backs a pick-list screen where the user scans or looks up one stock item, chooses a store
 * location for it, and publishes the result as an IssueStockDTO. A scanned code goes through
 * GetStockRequest to the data service. OnStockScanned then fills the model, starts a fresh
 * IssueStockStoreLocationDTO and loads the item's receive-stock rows, which
 * ResetStoreLocationSelection reduces to one row per location. Choosing a location, either by id
 * or through the popup lookup, copies that row into StoreLocation. SaveStock then adds
 * StoreLocation to Model.StoreLocations, publishes Model on the event aggregator and navigates
 * back.
 */
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; with KeepAlive false, Prism drops the view from
    /// its region once it is navigated away from.
    /// </summary>
    [Export(typeof(IPickListStockAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PickListStockAddViewModel : AddEditViewModel<IssueStockDTO>, IPickListStockAddViewModel
    {
        private readonly ICrossModuleDataService _dataService;
        private string _scannedCode;
        private string _scanMessage;
        /// <summary>
        /// Null until a scan response arrives, so the view can tell that no scan has happened yet
        /// from a scan that failed.
        /// </summary>
        private ScanStatusEnum? _scanStatus;
        private DelegateCommand _scanCommand;
        private bool _isScanFocused;
        private DelegateCommand _stockItemLookupCommand;
        private DelegateCommand _storeLocationLookUpCommand;
        private DelegateCommand _saveIssueStockCommand;
        private IList<ReceiveStockHeaderDTO> _storeLocationList;
        /// <summary>
        /// The single location row being built for the issue. Quantity and BatchReference read and
        /// write through it, so it must never be null; CreateDefaultModel guarantees that.
        /// </summary>
        private IssueStockStoreLocationDTO _storeLocation;
        private Guid _selectedStoreLocationId;
        /// <summary>
        /// Shelf life of the last successfully scanned item, in months, since it is passed to
        /// AddMonths when a new location gets an expiry date.
        /// </summary>
        private int? _scannedStockShelfLife;
        /// <summary>
        /// Area taken from the navigation context. When it is null, the stock lookup and the
        /// receive-stock search fall back to AuthorizationService.StockAreaLocationId, but the
        /// store location lookup passes it through as null.
        /// </summary>
        private Guid? _fromAreaLocationId;

        [ImportingConstructor]
        public PickListStockAddViewModel(ICrossModuleDataService dataService)
        {
            this._dataService = dataService;
            this._scanCommand = new DelegateCommand(GetStockRequest);
            this._stockItemLookupCommand = new DelegateCommand(StockItemLookup);
            this._storeLocationLookUpCommand = new DelegateCommand(StoreLocationLookup);
            // Save is guarded by CanSaveStock, so every step that changes the stock id or store
            // location calls RaiseCanExecuteChanged on this command.
            this._saveIssueStockCommand = new DelegateCommand(SaveStock, CanSaveStock);
        }

        #region Commands

        public ICommand StockItemScanCommand => _scanCommand;

        public ICommand StockItemLookupCommand => _stockItemLookupCommand;

        public ICommand StoreLocationLookUpCommand => _storeLocationLookUpCommand;

        public ICommand SaveIssueStockCommand => _saveIssueStockCommand;

        #endregion

        #region Properties

        public bool IsScanFocused
        {
            get => this._isScanFocused;
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        public string ScannedCode
        {
            get => this._scannedCode;
            set
            {
                // The incoming raw value is compared with the stored code, which is the value
                // after the modifier has been applied.
                if (this._scannedCode != value)
                {
                    var computed = AuthorizationService.ScanValueApplyModifier(value);
                    this._scannedCode = computed.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // An auto-enter result starts the scan at once, so the view does not need its
                    // own scan trigger for it.
                    if(computed.IsAutoEnter)
                    {
                        StockItemScanCommand.Execute(null);
                    }
                }
            }
        }

        public ScanStatusEnum? ScanStatus
        {
            get => _scanStatus;
            set
            {
                if (_scanStatus != value)
                {
                    this._scanStatus = value;
                    RaisePropertyChanged(() => ScanStatus);
                }
            }
        }

        public string ScanMessage
        {
            get => this._scanMessage;
            set
            {
                if (this._scanMessage != value)
                {
                    this._scanMessage = value;
                    RaisePropertyChanged(() => ScanMessage);
                }
            }
        }


        public Guid StockId
        {
            get => Model.StockId;
            set
            {
                if (Model.StockId != value)
                {
                    Model.StockId = value;
                    RaisePropertyChanged(() => StockId);
                }
            }
        }

        public string StockDescription
        {
            get => Model.StockDescription;
            set
            {
                if (Model.StockDescription != value)
                {
                    Model.StockDescription = value;
                    RaisePropertyChanged(() => StockDescription);
                }
            }
        }

        public string Supplier
        {
            get => Model.SupplierName;
            set
            {
                if (Model.SupplierName != value)
                {
                    Model.SupplierName = value;
                    RaisePropertyChanged(() => Supplier);
                }
            }
        }

        public IssueStockStoreLocationDTO StoreLocation
        {
            get => this._storeLocation;
            set
            {
                if (this._storeLocation != value)
                {
                    this._storeLocation = value;
                    RaisePropertyChanged(() => StoreLocation);
                }
            }
        }

        public Guid SelectedStoreLocationId
        {
            get => this._selectedStoreLocationId;
            set
            {
                if (this._selectedStoreLocationId != value)
                {
                    this._selectedStoreLocationId = value;
                    RaisePropertyChanged(() => SelectedStoreLocationId);
                    // Copies the chosen row's details into StoreLocation. This only runs when the
                    // id actually changes, which is why the lookup path calls
                    // SelectedStoreLocation again itself.
                    SelectedStoreLocation();
                }
            }
        }

        public int Quantity
        {
            // No null check is needed because StoreLocation is always set, first by
            // CreateDefaultModel and then by OnStockScanned.
            get => StoreLocation.IssueQuantity;
            set
            {
                if (StoreLocation.IssueQuantity != value)
                {
                    StoreLocation.IssueQuantity = value;
                    RaisePropertyChanged(() => Quantity);
                    // A zero quantity does not disable Save, because SaveStock turns 0 into 1; the
                    // refresh simply keeps the command state current.
                    _saveIssueStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string BatchReference
        {
            get => StoreLocation.BatchReference;
            set
            {
                if (StoreLocation.BatchReference != value)
                {
                    StoreLocation.BatchReference = value;
                    RaisePropertyChanged(() => BatchReference);
                }
            }
        }

        public IList<ReceiveStockHeaderDTO> StoreLocationList
        {
            get => this._storeLocationList;
            set
            {
                if (this._storeLocationList != value)
                {
                    this._storeLocationList = value;
                    RaisePropertyChanged(() => StoreLocationList);
                }
            }
        }

        #endregion

        #region Methods

        private void StockItemLookup()
        {
            // The handler is subscribed just before the popup opens and unsubscribes itself on its
            // first call, so each lookup is handled exactly once and handlers do not pile up over
            // repeated lookups.
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Subscribe(StockItemSelectedFromLookup);

            var filter = new StockItemLookupFilterDTO { AreaLocationId = _fromAreaLocationId ?? AuthorizationService.StockAreaLocationId };
            NavigateToView("PopupRegion", "ScanStockItemLookUpView", null, filter);
        }

        private void StockItemSelectedFromLookup(StockItemLookupDTO dto)
        {
            // Removed before any other work, so a later publish of this event from elsewhere does
            // not rescan.
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Unsubscribe(StockItemSelectedFromLookup);

            if (dto != null)
            {
                // The modifier is applied without its auto-enter, so only the Execute below scans.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(dto.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                // Runs the same path as a typed scan: GetStockRequest, then OnStockScanned.
                StockItemScanCommand.Execute(null);
            }
        }

        private void GetStockRequest()
        {
            // Blank or whitespace codes send no request. This covers the empty code that
            // InitViewData sets.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<GetScannedStockItemRequest, ScannedStockItemResponse>(
                new GetScannedStockItemRequest { ScannedCode = ScannedCode },
                response => { OnStockScanned(response.ScanStockItemResult); });
            }
        }

        private void OnStockScanned(ScanStockItemResultDTO entity)
        {
            // Status and warning are shown for every result, but the model only changes when the
            // status is Ok. A failed scan keeps the previous item.
            ScanStatus = entity.Status;
            ScanMessage = entity.Warning;
            if (entity.Status == ScanStatusEnum.Ok)
            {
                StockId = entity.StockItem.Id;
                StockDescription = entity.StockItem.Description;
                Supplier = entity.StockItem.SupplierName;
                Model.UniqueCode = entity.StockItem.UniqueCode;
                this._scannedStockShelfLife = entity.StockItem.ShelfLife;
                // A new row drops the quantity, batch and location from any earlier item. Quantity
                // and BatchReference read through this object rather than their own setters, so
                // their change notices are raised by hand below.
                StoreLocation = new IssueStockStoreLocationDTO();
                // Clears the chosen id so that the loaded locations start with nothing selected
                // for the new item.
                SelectedStoreLocationId = Guid.Empty;
                RaisePropertyChanged(() => Quantity);
                RaisePropertyChanged(() => BatchReference);
                GetStoreLocations(StockId);
            }

            // Focus returns to the scan field whether or not the scan succeeded, ready for the
            // next code.
            IsScanFocused = true;
            _saveIssueStockCommand.RaiseCanExecuteChanged();
        }

        private void StoreLocationLookup()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(StoreLocationSelectedFromLookup);
            var filter = new StoreLocationLookupFilterDTO
            {
                AreaLocationId = _fromAreaLocationId,
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId
            };
            NavigateToView("PopupRegion", "ScanStoreLocationLookUpView", null, filter);
        }

        private void StoreLocationSelectedFromLookup(StoreLocationLookupDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Unsubscribe(StoreLocationSelectedFromLookup);
            if (dto != null)
            {
                // A location that is already listed is reused, so no duplicate row is added for
                // it.
                var lookup = StoreLocationList.Where(l => l.StoreLocationId == dto.StoreLocationId).FirstOrDefault();
                if (lookup == null)
                {
                    lookup = new ReceiveStockHeaderDTO
                    {
                        Id = dto.StoreLocationId,
                        StoreLocationId = dto.StoreLocationId,
                        StoreLocation = dto.StoreLocation
                    };

                    if (this._scannedStockShelfLife != null)
                    {
                        // Used when the chosen location has no receive-stock row for this item.
                        // The expiry is the current regional time plus the shelf life, so a shelf
                        // life of 6 gives a date six months from now.
                        lookup.ExpiryDate = GetCurrentDateAndTimeInRegion().AddMonths((int)this._scannedStockShelfLife);
                    }
                    // ToList makes a copy, so the Clear in ResetStoreLocationSelection empties
                    // only the old list and not the rows about to be grouped.
                    var stores = StoreLocationList.ToList();
                    stores.Add(lookup);
                    ResetStoreLocationSelection(stores);
                }

                // Reads the id back from the rebuilt list. After grouping, the location's row is
                // either the new one or an earlier-expiring one already there.
                SelectedStoreLocationId = StoreLocationList.Where(x => x.StoreLocationId != null && x.StoreLocationId.Value == lookup.StoreLocationId).FirstOrDefault().StoreLocationId.Value;
                // Called directly as well, because the setter skips SelectedStoreLocation when the
                // same id is chosen again.
                SelectedStoreLocation();
            }
        }

        private void SelectedStoreLocation()
        {
            // Among rows for the chosen id, the earliest expiry wins. After grouping there is
            // normally a single row per id.
            var location = StoreLocationList.Where(x => x.StoreLocationId == SelectedStoreLocationId).OrderBy(x => x.ExpiryDate).FirstOrDefault();
            if (location != null)
            {
                // The existing StoreLocation object is updated in place, so Quantity and
                // BatchReference already entered for it are kept.
                StoreLocation.StoreLocationId = (Guid)location.StoreLocationId;
                StoreLocation.IsPrimary = true;
                StoreLocation.StoreLocationName = location.StoreLocation;
                StoreLocation.ExpiryDate = location.ExpiryDate;
            }
            _saveIssueStockCommand.RaiseCanExecuteChanged();
        }

        private bool CanSaveStock()
        {
            // Save is enabled only once a stock item and a store location have been chosen. An
            // unset StockId or StoreLocationId equals Guid.Empty.
            return (Model.StockId != Guid.Empty && StoreLocation.StoreLocationId != default);
        }

        private void SaveStock()
        {
            // An issue always carries at least one unit; a quantity left at 0 is saved as 1.
            if (StoreLocation.IssueQuantity == 0)
            {
                StoreLocation.IssueQuantity = 1;
            }
            Model.StoreLocations.Add(StoreLocation);
            // Subscribers receive the whole IssueStockDTO, including its StoreLocations list,
            // which now holds this row.
            EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Publish(Model);
            GoBack();

        }

        private void GetStoreLocations(Guid stockId)
        {
            DataService.DispatchRequest<SearchReceiveStockRequest, ReceiveStockSearchResponse>(
                new SearchReceiveStockRequest { EntityFilter = new ReceiveStockFilterDTO { StockId = stockId, StockAreaLocationId = this._fromAreaLocationId ?? this.AuthorizationService.StockAreaLocationId } },
                response =>
                {
                    // The response rows replace the list, grouped by location. For example, two
                    // rows for location A expiring in 3 months and in 1 month, plus one row for B,
                    // become A (1 month) and B.
                    this.ResetStoreLocationSelection(response.Entities);
                });
        }

        /// <summary>
        /// Callers may pass a list that later comes back as StoreLocationList, so it is grouped
        /// before use. Grouping keeps the earliest-expiring row for each StoreLocationId.
        /// </summary>
        private void ResetStoreLocationSelection(IList<ReceiveStockHeaderDTO> receiveStocks)
        {
            this.StoreLocationList.Clear();
            this.StoreLocationList = receiveStocks.GroupBy(x => x.StoreLocationId).Select(y => y.OrderBy(x => x.ExpiryDate).First()).ToList();
        }

        #endregion

        #region Overrides

        protected override void InitViewData()
        {
            base.InitViewData();

            // Goes through the ScannedCode setter, so the modifier is applied. Any auto-enter then
            // reaches GetStockRequest, which ignores the blank code.
            ScannedCode = string.Empty;
            ScanMessage = string.Empty;
            ScanStatus = null;
            _scannedStockShelfLife = null;

            // A new empty list is set before any scan, so lookups and grouping always have a list
            // to work on.
            StoreLocationList = new List<ReceiveStockHeaderDTO>();
            CreateDefaultModel();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Add Stock";
            // Stored before the base call, so the area is already in place for anything the base
            // navigation runs.
            this._fromAreaLocationId = GetIdFromContext(navigationContext);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultModel()
        {
            Model = new IssueStockDTO
            {
                StoreLocations = new List<IssueStockStoreLocationDTO>()
            };
            // Written to the field directly, with no change notice. This gives Quantity and
            // BatchReference a row to work on before the first scan.
            _storeLocation = new IssueStockStoreLocationDTO();
        }

        #endregion
    }
}
