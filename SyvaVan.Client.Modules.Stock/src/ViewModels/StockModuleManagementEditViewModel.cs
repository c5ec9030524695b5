/*
 * Backs an edit form for one received-stock record (ReceiveStockFullDTO): each bound property
 * reads and writes straight through to Model and raises change notification only when the value
 * differs. Editing starts in OnNavigateToViewForEditing, which fetches the record by id, replaces
 * Model and then runs the base callback; InitViewData loads the store locations of the record's
 * stock area when it has one. The lookup command opens a popup view and waits on the event
 * aggregator for one chosen store location, which is added to the list if absent and then
 * selected. Saving sends Model to the service and announces success through ReceiveStockEvent
 * before the base handling runs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, and marked KeepAlive = false so the region drops
    /// the view model when it is navigated away from.
    /// </summary>
    [Export(typeof(IStockModuleManagementEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleManagementEditViewModel : AddEditRecordViewModel<ReceiveStockFullDTO>, IStockModuleManagementEditViewModel
    {
        private readonly IStockDataService _dataService;
        private ObservableCollection<StoreLocationHeaderDTO> _storeLocationList;
        private DelegateCommand _storeLocationLookUpCommand;

        #region Constructors

        [ImportingConstructor]
        public StockModuleManagementEditViewModel(IStockDataService dataService)
        {
            _dataService = dataService;
            // Created without a CanExecute delegate, so the lookup button is always enabled.
            _storeLocationLookUpCommand = new DelegateCommand(StoreLocationLookup);

            var validator = new ReceiveStockItemValidator();
        }

        #endregion

        #region ICommands

        public ICommand StoreLocationLookUpCommand
        {
            get { return _storeLocationLookUpCommand; }
        }


        #endregion

        #region Public Properties

        public string StockDescription 
        {
            get { return Model.StockDescription; }
        }

        /// <summary>
        /// Like the other editable properties below, this writes into Model and raises
        /// PropertyChanged only on a real change, so assigning the same value twice notifies once.
        /// </summary>
        public int ReceivedQuantity {
            get { return Model.ReceivedQuantity; }
            set {
                if (Model.ReceivedQuantity != value) {
                    Model.ReceivedQuantity = value;
                    RaisePropertyChanged(() => ReceivedQuantity);
                }
            }
        }

        public int RemainingQuantity {
            get { return Model.RemainingQuantity; }
            set {
                if (Model.RemainingQuantity != value) {
                    Model.RemainingQuantity = value;
                    RaisePropertyChanged(() => RemainingQuantity);
                }
            }
        }


        public string BatchReference {
            get { return Model.BatchReference; }
            set {
                if (Model.BatchReference != value) {
                    Model.BatchReference = value;
                    RaisePropertyChanged(() => BatchReference);
                }
            }
        }


        /// <summary>
        /// Lifted nullable comparison: null against null counts as equal and raises nothing, while
        /// null against a date counts as a change.
        /// </summary>
        public DateTime? ProductionDate {
            get { return Model.ProductionDate; }
            set {
                if (Model.ProductionDate != value) {
                    Model.ProductionDate = value;
                    RaisePropertyChanged(() => ProductionDate);
                }
            }
        }

        public DateTime? ExpiryDate {
            get { return Model.ExpiryDate; }
            set {
                if (Model.ExpiryDate != value) {
                    Model.ExpiryDate = value;
                    RaisePropertyChanged(() => ExpiryDate);
                }
            }
        }


        /// <summary>
        /// The selected store location is stored on Model.StoreLocationId itself, so picking from
        /// StoreLocationList edits the record directly.
        /// </summary>
        public Guid? SelectedStoreLocationId {
            get { return Model.StoreLocationId; }
            set {
                if (Model.StoreLocationId != value) {
                    Model.StoreLocationId = value;
                    RaisePropertyChanged(() => SelectedStoreLocationId);
                }
            }
        }

        /// <summary>
        /// Held only in the view model, not in Model; it is replaced as a whole rather than
        /// cleared, so bindings see one change notification per load.
        /// </summary>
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


        #endregion
        #region Private Methods

        private void StoreLocationLookup()
        {
            // The subscription is made before the popup opens so the selection it publishes is
            // caught; each press of the command subscribes again.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(
                StoreLocationSelectedFromLookup);

            // The popup is narrowed to the record's stock area and the user's default site.
            var filter = new StoreLocationLookupFilterDTO
            {
                AreaLocationId = Model.StockAreaLocationId,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

            NavigateToView(
                "PopupRegion",
                "ScanStoreLocationLookUpView",
                null,
                filter);
        }

        private void StoreLocationSelectedFromLookup(StoreLocationLookupDTO dto)
        {
            // Unsubscribing first means one publication is handled per lookup, even when the dto
            // is null.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Unsubscribe(
                StoreLocationSelectedFromLookup);

            // A null dto leaves the current selection unchanged.
            if (dto != null)
            {
                // StoreLocationList is only loaded when the model has a StockAreaLocationId;
                // without one it starts as an empty list here.
                if (StoreLocationList == null)
                {
                    StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>();
                }

                // Example: with entries A and B loaded and C picked, no match is found, so C is
                // appended and then selected; picking B reuses the existing entry.
                var storeLocation = StoreLocationList.Where(l => l.Id == dto.StoreLocationId)
                                                        .FirstOrDefault();

                if (storeLocation == null)
                {
                    storeLocation = new StoreLocationHeaderDTO
                    {
                        Id = dto.StoreLocationId,
                        StoreLocation = dto.StoreLocation,
                    };

                    StoreLocationList.Add(storeLocation);
                }

                // Going through the property, not Model, raises the change so the bound selector
                // moves to the entry.
                SelectedStoreLocationId = storeLocation.Id;
            }
        }

        #endregion

        #region Override Methods

        protected override void InitViewData()
        {
            base.InitViewData();
            // Without an area id no request is sent and StoreLocationList stays null until the
            // lookup creates it.
            if (Model.StockAreaLocationId.HasValue)
            {
                DataService.DispatchRequest<GetStoreLocationsByAreaLocationRequest, StoreLocationListResponse>(
                    new GetStoreLocationsByAreaLocationRequest { AreaLocationId = Model.StockAreaLocationId.Value },
                    response => {
                        // The response replaces the whole list, including any entry added earlier
                        // by the lookup.
                        StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>(response.Entities);
                        if (IsEditing)
                        {
                            // The setter sees an equal value and raises nothing, so the explicit
                            // notification makes the binding match the id against the freshly
                            // loaded list.
                            SelectedStoreLocationId = Model.StoreLocationId;
                            RaisePropertyChanged(() => SelectedStoreLocationId);
                        }
                    });
            }
            
        }

        protected override void CreateDefaultModel()
        {
            Model = new ReceiveStockFullDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Stock Locate And Maintain";

            DataService.DispatchRequest<GetReceiveStockRequest, ReceiveStockResponse>(
                new GetReceiveStockRequest { EntityId = id },
                response =>
                {
                    // Model is replaced before the callback so the base flow continues with the
                    // loaded record.
                    Model = response.Entity;
                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.StockAreaModuleManagementView;
        }

        protected override void DispatchSaveRequest(Action<ReceiveStockFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveReceiveStockRequest, ReceiveStockResponse>(
                new SaveReceiveStockRequest { Entity = Model },
                response => onSaved(response.Entity));
        }

        protected override void OnSaved(ReceiveStockFullDTO entity)
        {
            // Other views listening for ReceiveStockEvent are told a save succeeded before the
            // base save handling runs.
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(true);
            base.OnSaved(entity);
        }

        #endregion
    }

}
