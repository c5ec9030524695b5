/*
 * Backs a form that moves one stock item (TransferStockItemDTO) to another stock area and store
 * location. OnNavigateToViewForEditing loads the item by id into Model, and InitViewData fetches
 * all receive-stock area locations and the store locations of the current ToStockAreaLocationId.
 * Changing ToStockAreaLocationId reloads StoreLocationList for the new area, while the lookup
 * command opens a popup whose one published choice is added to that list if absent and set as
 * ToStoreLocationId. Properties pass through to Model, and saving sends Model to the service, then
 * publishes ReceiveStockEvent.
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
    /// Exported through MEF under its interface and dropped from its region once navigated away
    /// from.
    /// </summary>
    [Export(typeof(IStockTransferStockItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockTransferStockItemViewModel : AddEditRecordViewModel<TransferStockItemDTO>, IStockTransferStockItemViewModel
    {
        private readonly IStockDataService _dataService;
        private ObservableCollection<StoreLocationHeaderDTO> _storeLocationList;
        private ObservableCollection<StockAreaLocationHeaderDTO> _stockAreaLocationList;
        private DelegateCommand _storeLocationLookUpCommand;

        #region Constructors

        [ImportingConstructor]
        public StockTransferStockItemViewModel(IStockDataService dataService)
        {
            _dataService = dataService;
            _storeLocationLookUpCommand = new DelegateCommand(StoreLocationLookup);

            // The transfer's validation rules come from TransferStockItemValidator, set on the
            // inherited Validator property.
            Validator = new TransferStockItemValidator();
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
        /// Read-only: the source location and remaining quantity come from the loaded Model and
        /// cannot be edited here.
        /// </summary>
        public string FromStoreLocation
        {
            get { return Model.FromStoreLocation; }
        }

        public int RemainingQunatity
        {
            get { return Model.RemainingQuantity; }
        }

        /// <summary>
        /// Like the other editable properties, this writes into Model and notifies only when the
        /// value actually changes.
        /// </summary>
        public int Quantity {
            get { return Model.Quantity; }
            set {
                if (Model.Quantity != value) {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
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
        /// Non-nullable Guid, so the setter fires whenever a different area is chosen in the bound
        /// list.
        /// </summary>
        public Guid ToStockAreaLocationId {
            get { return Model.ToStockAreaLocationId; }
            set {
                if (Model.ToStockAreaLocationId != value) {
                    Model.ToStockAreaLocationId = value;
                    RaisePropertyChanged(() => ToStockAreaLocationId);
                    // Runs after the notification: choosing area X sends a request for X's store
                    // locations, and its response replaces StoreLocationList wholesale.
                    OnStockSiteLocationChanged();
                }
            }
        }

        /// <summary>
        /// Set by the bound selector or by the lookup result below.
        /// </summary>
        public Guid ToStoreLocationId {
            get { return Model.ToStoreLocationId; }
            set {
                if (Model.ToStoreLocationId != value) {
                    Model.ToStoreLocationId = value;
                    RaisePropertyChanged(() => ToStoreLocationId);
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
        /// Filled once in InitViewData from all receive-stock area locations; the chosen entry
        /// drives ToStockAreaLocationId.
        /// </summary>
        public ObservableCollection<StockAreaLocationHeaderDTO> StockAreaLocationList
        {
            get { return _stockAreaLocationList; }
            set
            {
                if (_stockAreaLocationList != value)
                {
                    _stockAreaLocationList = value;
                    RaisePropertyChanged(() => StockAreaLocationList);
                }
            }
        }


        #endregion
        #region Private Methods

        private void StoreLocationLookup()
        {
            // Subscribed before the popup opens so its published choice is received; each command
            // press subscribes again.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(
                StoreLocationSelectedFromLookup);

            // The last argument is null here, so no area or site filter is sent with the
            // navigation.
            NavigateToView(
                "PopupRegion",
                "ScanStoreLocationLookUpView",
                null,
                null);
        }

        private void StoreLocationSelectedFromLookup(StoreLocationLookupDTO dto)
        {
            // Removing the handler first limits it to one publication per lookup, null or not.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Unsubscribe(
                StoreLocationSelectedFromLookup);

            // A null dto leaves ToStoreLocationId unchanged.
            if (dto != null)
            {
                // If the area-location request has not yet answered, the list is null; start an
                // empty one so the picked entry can be added.
                if (StoreLocationList == null)
                {
                    StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>();
                }

                // Example: with entries A and B loaded and C picked, C is appended and selected;
                // picking A reuses the existing entry.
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

                // Set through the property so the bound selector updates.
                ToStoreLocationId = storeLocation.Id;
            }
        }

        private void OnStockSiteLocationChanged()
        {
            // Reads ToStockAreaLocationId at call time and does not clear ToStoreLocationId when
            // the list is swapped.
            DataService.DispatchRequest<GetStoreLocationsByAreaLocationRequest, StoreLocationListResponse>(
                new GetStoreLocationsByAreaLocationRequest {AreaLocationId = ToStockAreaLocationId},
                response => {
                    StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>(response.Entities);
                });
        }

        #endregion

        #region Override Methods

        protected override void InitViewData()
        {
            base.InitViewData();
            // The area list and the store-location list are requested back to back; each callback
            // only sets its own collection.
            _dataService.GetAllReceiveStockAreaLocations(list => { StockAreaLocationList = new ObservableCollection<StockAreaLocationHeaderDTO>(list); });
            OnStockSiteLocationChanged();
        }

        protected override void CreateDefaultModel()
        {
            Model = new TransferStockItemDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Transfer Stock Item";

            DataService.DispatchRequest<GetStockItemForTransferRequest, StockItemTransferResponse>(
                new GetStockItemForTransferRequest { EntityId = id },
                response =>
                {
                    // Model is replaced before the callback so later steps see the loaded transfer
                    // item.
                    Model = response.Entity;
                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ReceiveStockView;
        }

        protected override void DispatchSaveRequest(Action<TransferStockItemDTO> onSaved)
        {
            DataService.DispatchRequest<SaveStockItemTransferRequest, StockItemTransferResponse>(
                new SaveStockItemTransferRequest { Entity = Model },
                response => onSaved(response.Entity));
        }

        protected override void OnSaved(TransferStockItemDTO entity)
        {
            // Publishes the same ReceiveStockEvent with true as the receive-stock edit view, so
            // its listeners also hear about a saved transfer.
            EventAggregator.GetEvent<ReceiveStockEvent>().Publish(true);
            base.OnSaved(entity);
        }

        #endregion
    }
}
