/*
 * Lets the user pick a store location and a quantity for received stock, then hands the result
 * back through the event aggregator. On navigation, the region context supplies the
 * ReceiveStoreLocationDTO model, and the navigation context may supply a stock id. InitViewData
 * then loads the store locations of the model's area. When a stock id is known, it also loads the
 * receive-stock records for that stock in the area, reduced to one per store location. The two
 * selection properties are kept mutually exclusive. OK copies the chosen location into the model
 * and publishes it, Cancel publishes null, and both then go back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// Exported by MEF under its interface. KeepAlive = false makes Prism remove the view from its
    /// region when navigating away, so each visit starts from a fresh instance.
    /// </summary>
    [Export(typeof(IStockSelectStoreLocationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockSelectStoreLocationViewModel : ViewModelWithModel<ReceiveStoreLocationDTO>, IStockSelectStoreLocationViewModel
    {
        private readonly IStockDataService _dataService;

        private ObservableCollection<StoreLocationHeaderDTO> _storeLocationList;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _storeLocationLookUpCommand;
        private ObservableCollection<ReceiveStockHeaderDTO> _existingStoreLocationList;
        /// <summary>
        /// At most one of these two ids is non-empty at a time, and Guid.Empty means nothing is
        /// chosen.
        /// </summary>
        private Guid _selectedStoreLocationId;
        private Guid _selectedExistingLocationId;
        /// <summary>
        /// Stock id read from the navigation context. When it is null, no existing-location search
        /// is made.
        /// </summary>
        private Guid? _stockId;
        private bool _isLocationEditable;

        [ImportingConstructor]
        public StockSelectStoreLocationViewModel(IStockDataService dataService)
        {
            _dataService = dataService;
            _cancelCommand = new DelegateCommand(Cancel);
            // CanProceed gates OK, so each setter it depends on calls RaiseCanExecuteChanged to
            // keep the button state current.
            _okCommand = new DelegateCommand(OkSelected, CanProceed);
            _storeLocationLookUpCommand = new DelegateCommand(StoreLocationLookup);
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        public ICommand StoreLocationLookUpCommand
        {
            get { return _storeLocationLookUpCommand; }
        }

        public bool IsAreaLocationFound
        {
            get
            {
                // False only when neither the signed-in stock area nor the model carries an area
                // location.
                if (!AuthorizationService.StockAreaLocationId.HasValue && Model.AreaLocationId == null)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsExistingLocationFound
        {
            get
            {
                // Existing locations are offered only while the location may still be changed and
                // at least one was found.
                return IsLocationEditable && ExistingStoreLocationList != null && ExistingStoreLocationList.Count() > 0;
            }
        }

        public string Title
        {
            get
            {
                return "Store Locations";
            }
        }

        public Guid SelectedStoreLocationId
        {
            get { return _selectedStoreLocationId; }
            set
            {
                // Choosing a store location clears any existing-location choice. The nested set to
                // Guid.Empty does not recurse back, because the other setter clears this one only
                // for a non-empty value.
                if (_selectedStoreLocationId != value)
                {
                    _selectedStoreLocationId = value;
                    if (_selectedStoreLocationId != Guid.Empty)
                    {
                        SelectedExistingLocationId = Guid.Empty;
                        RaisePropertyChanged(() => SelectedExistingLocationId);
                    }
                    RaisePropertyChanged(() => SelectedStoreLocationId);
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid SelectedExistingLocationId
        {
            get { return _selectedExistingLocationId; }
            set
            {
                // Mirror of SelectedStoreLocationId: a non-empty existing location clears the
                // store-location choice.
                if (_selectedExistingLocationId != value)
                {
                    _selectedExistingLocationId = value;
                    if (_selectedExistingLocationId != Guid.Empty)
                    {
                        SelectedStoreLocationId = Guid.Empty;
                        RaisePropertyChanged(() => SelectedExistingLocationId);
                    }
                    RaisePropertyChanged(() => SelectedStoreLocationId);
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int Quantity
        {
            get { return Model.Quantity; }
            set
            {
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    // OK depends on Quantity > 0, so its enabled state is refreshed here.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int MaxQuantity
        {
            get { return Model.MaxQuantity; }
        }

        public bool IsLocationEditable
        {
            get { return _isLocationEditable; }
            set
            {
                if (_isLocationEditable != value)
                {
                    _isLocationEditable = value;
                    RaisePropertyChanged(() => IsLocationEditable);
                }
            }
        }

        public string StoreLocation
        {
            get { return Model.StoreLocation; }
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

        public ObservableCollection<ReceiveStockHeaderDTO> ExistingStoreLocationList
        {
            get { return _existingStoreLocationList; }
            set
            {
                if (_existingStoreLocationList != value)
                {
                    _existingStoreLocationList = value;
                    RaisePropertyChanged(() => ExistingStoreLocationList);
                    // IsExistingLocationFound is derived from this list, so its change is
                    // announced too.
                    RaisePropertyChanged(() => IsExistingLocationFound);
                }
            }
        }

        private void StoreLocationLookup()
        {
            // The subscription is made before the popup opens so the popup's published choice
            // reaches StoreLocationSelectedFromLookup. The filter limits the popup to the model's
            // area and the user's default site.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(StoreLocationSelectedFromLookup);
            var parameters = new StoreLocationLookupFilterDTO()
            {
                AreaLocationId = Model.AreaLocationId,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

            NavigateToView("PopupRegion", "ScanStoreLocationLookUpView", null, parameters);
        }

        private void StoreLocationSelectedFromLookup(StoreLocationLookupDTO dto)
        {
            // Unsubscribing first makes each lookup handle exactly one result, so repeated lookups
            // do not stack handlers.
            EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Unsubscribe(StoreLocationSelectedFromLookup);
            // A null result leaves the current selection unchanged.
            if (dto != null)
            {
                var storeLocation = StoreLocationList.Where(l => l.Id == dto.StoreLocationId).FirstOrDefault();
                // A location not already listed is appended with only its id and name, so that it
                // can be selected.
                if (storeLocation == null)
                {
                    storeLocation = new StoreLocationHeaderDTO()
                    {
                        Id = dto.StoreLocationId,
                        StoreLocation = dto.StoreLocation
                    };
                    StoreLocationList.Add(storeLocation);

                }
                this.SelectedStoreLocationId = storeLocation.Id;
            }
        }

        private void Cancel()
        {
            // Publishing null tells the listener that no location was chosen.
            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStoreLocationDTO>>().Publish(null);
            GoBack();
        }

        private bool CanProceed()
        {
            return Model.Quantity > 0 && (SelectedStoreLocationId != Guid.Empty || SelectedExistingLocationId != Guid.Empty);
        }

        private void OkSelected()
        {
            // The store-location choice is checked first. CanProceed ensures that one of the two
            // ids is set.
            if (SelectedStoreLocationId != Guid.Empty)
            {
                var locationItem = StoreLocationList.Where(x =>x.Id == SelectedStoreLocationId).FirstOrDefault();
                Model.Id = SelectedStoreLocationId;
                Model.StoreLocation = locationItem.StoreLocation;
                Model.AreaLocation = locationItem.StockAreaLocationName;
                Model.AreaLocationId = locationItem.StockAreaLocationId;
            }
            else if (SelectedExistingLocationId != Guid.Empty)
            {
                // Matches on the nullable StoreLocationId, then reads the id and area id of the
                // chosen row with .Value.
                var locationItem = ExistingStoreLocationList.Where(x => x.StoreLocationId != null && x.StoreLocationId == SelectedExistingLocationId).FirstOrDefault();
                Model.Id = locationItem.StoreLocationId.Value;
                Model.StoreLocation = locationItem.StoreLocation;
                Model.AreaLocation = locationItem.AreaLocation;
                Model.AreaLocationId = locationItem.StockAreaLocationId.Value;
            }
            // A second guard on quantity. The model already holds the selection at this point, but
            // nothing is published and the view stays open.
            if (Quantity <= 0)
            {
                RaiseNotificationRequest("Quantity", "Quantity should be greater than 0", () => { });
                return;
            }
            EventAggregator.GetEvent<CompositePresentationEvent<ReceiveStoreLocationDTO>>().Publish(Model);
            GoBack();
        }

        private void GetExistingStoreLocation(Guid stockId)
        {
            DataService.DispatchRequest<SearchReceiveStockRequest, ReceiveStockSearchResponse>(
                  new SearchReceiveStockRequest()
                  {
                      EntityFilter = new ReceiveStockFilterDTO()
                      {
                          StockId = stockId,
                          StockAreaLocationId = Model.AreaLocationId
                      }
                  },
                response =>
                {
                    // Collapses the search results to one row per store location, keeping the
                    // first row found for each. For example, ids A, B, A give the first A row and
                    // the B row, which are then sorted by area and by store location name.
                    var distinctStoreLocationIds = response.Entities.Select(x => x.StoreLocationId).Distinct();
                    var stockLocationList = new List<ReceiveStockHeaderDTO>();
                    foreach (var id in distinctStoreLocationIds)
                    {
                        stockLocationList.Add(response.Entities.FirstOrDefault(x => x.StoreLocationId == id));
                    }
                    ExistingStoreLocationList = new ObservableCollection<ReceiveStockHeaderDTO>(stockLocationList.OrderBy(x => x.AreaLocation).ThenBy(x => x.StoreLocation));
                });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Both selections are cleared before the lists reload, so OK starts disabled.
            SelectedExistingLocationId = Guid.Empty;
            SelectedStoreLocationId = Guid.Empty;
            RaisePropertyChanged(() => SelectedExistingLocationId);
            // Each response callback replaces only its own list, so neither load relies on the
            // other finishing first.
            this.DataService.DispatchRequest<GetStoreLocationsByAreaLocationRequest, StoreLocationListResponse>(
                 new GetStoreLocationsByAreaLocationRequest()
                 {
                     AreaLocationId = Model.AreaLocationId
                 },
                response => 
                { 
                    StoreLocationList = new ObservableCollection<StoreLocationHeaderDTO>(response.Entities); 
                });

            if (_stockId != null)
            {
                GetExistingStoreLocation(_stockId.Value);
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Model and _stockId are set here because InitViewData reads both.
            Model = navigationContext.NavigationService.Region.Context as ReceiveStoreLocationDTO;
            _stockId = GetIdFromContext(navigationContext);
            // A model that already has a location id is shown read-only. A null model or an empty
            // id allows a location to be chosen.
            if (Model != null && Model.Id != Guid.Empty)
                IsLocationEditable = false;
            else
                IsLocationEditable = true;

            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
