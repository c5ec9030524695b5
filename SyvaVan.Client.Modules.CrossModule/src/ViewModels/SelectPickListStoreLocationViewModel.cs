/*
 * Lets the operator choose which store locations an IssueStockDTO, passed in through the region
 * context, will be issued from. On navigation it reads the area name and id, loads the
 * receive-stock records for the stock in that area, and wraps each record in a
 * SelectStoreLocationViewModel row. Rows that match locations already on the model are pre-marked,
 * and selected rows are sorted to the top. On finish it requires a primary row, then turns the
 * selected rows into IssueStockStoreLocationDTOs one at a time using _selectedLocationList and
 * _currentSelectedLocationIndex. An expired row pauses this walk for a warning popup, and
 * WarningConfirmed resumes it. When the last row is added, a SelectStoreLocationViewModel event
 * reaches AddStoreLocationsComplete, which goes back and publishes the filled model. Cancel
 * publishes null instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(ISelectPickListStoreLocationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectPickListStoreLocationViewModel : ViewModelWithModel<IssueStockDTO>, ISelectPickListStoreLocationViewModel
    {
        private readonly DelegateCommand _selectionFinishedCommand;
        private readonly DelegateCommand _cancelCommand;
        private ObservableCollection<SelectStoreLocationViewModel> _storeLocations;
        /// <summary>
        /// Area the stock is picked from, parsed from the "id" navigation parameter and used as the
        /// search filter.
        /// </summary>
        private Guid _fromAreaLocationId;
        private string _fromAreaLocationName;
        private WarningDTO _warningDTO;
        /// <summary>
        /// The expired row's DTO, held while its warning popup is open so WarningConfirmed can add
        /// it afterwards.
        /// </summary>
        private IssueStockStoreLocationDTO _expiredStock;

        /// <summary>
        /// Rows being converted in the current finish pass; the index points at the next one to add
        /// and equals the list's Count when the pass is done.
        /// </summary>
        private List<SelectStoreLocationViewModel> _selectedLocationList;
        private int _currentSelectedLocationIndex;

        [ImportingConstructor]
        public SelectPickListStoreLocationViewModel()
        {
            _selectionFinishedCommand = new DelegateCommand(OnStoreLocationSelected);
            _cancelCommand = new DelegateCommand(Cancel);
            _storeLocations = new ObservableCollection<SelectStoreLocationViewModel>();
        }

        public string Title
        {
            get { return "Select Store Locations"; }
        }

        public ObservableCollection<SelectStoreLocationViewModel> StoreLocations
        {
            get { return _storeLocations; }
            set
            {
                if (_storeLocations != value)
                {
                    _storeLocations = value;
                    this.RaisePropertyChanged(() => this.StoreLocations);
                }
            }
        }

        public string StockAreaLocation
        {
            get { return _fromAreaLocationName; }
        }

        public string StockDescription
        {
            get { return string.Format("{0} - {1}", this.Model.UniqueCode, this.Model.StockDescription); }
        }

        public ICommand SelectionFinishedCommand
        {
            get { return _selectionFinishedCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// A row can only be primary if it is also selected, so a selection made only of
        /// alternatives fails here and shows a notification instead of starting the walk.
        /// </summary>
        private bool IsValidSelection()
        {
            var isValid = true;

            if (StoreLocations.Where(x => x.IsPrimary).FirstOrDefault() == null)
            {
                isValid = false;
                this.RaiseNotificationRequest("Store Location Selection", "At least one Primary Store Location must be selected.", () => { });
            }

            return isValid;
        }

        private void AddSelectedLocation(SelectStoreLocationViewModel loc)
        {
            // Only primary rows carry their RequiredQuantity; alternatives are recorded with an
            // issue quantity of 0. The receive record must have a StoreLocationId, because Value
            // is read directly.
            var dto = new IssueStockStoreLocationDTO
            {
                IsPrimary = loc.IsPrimary,
                IssueQuantity = loc.IsPrimary ? loc.RequiredQuantity : 0,
                RecieveStockId = loc.ReceiveStock.Id,
                BatchReference = loc.ReceiveStock.BatchReference,
                RemainingQuantity = loc.ReceiveStock.RemainingQuantity,
                StoreLocationId = loc.ReceiveStock.StoreLocationId.Value,
                StoreLocationName = loc.ReceiveStock.StoreLocation,
                ExpiryDate = loc.ReceiveStock.ExpiryDate
            };

            // Expired stock selected, show warning screen.
            if ((dto.ExpiryDate ?? DateTime.MaxValue) < this.GetCurrentDateAndTimeInRegion())
            {
                // A missing expiry date counts as DateTime.MaxValue, so only dates earlier than
                // the region's current time reach this branch. The walk stops here and continues
                // only from WarningConfirmed.
                _expiredStock = dto;
                Warning(dto);
            }
            else
            {
                // Each add moves the index on and either finishes or recurses to the next row. For
                // example, with 3 selected rows the index goes 0, 1, 2, 3, and at 3, which equals
                // Count, the completion event is published.
                this.Model.StoreLocations.Add(dto);
                _currentSelectedLocationIndex++;

                if (_currentSelectedLocationIndex == _selectedLocationList.Count)
                {
                    // Publishing this event is what triggers AddStoreLocationsComplete, which was
                    // subscribed when the walk began.
                    EventAggregator.GetEvent<CompositePresentationEvent<SelectStoreLocationViewModel>>().Publish(loc);
                }
                else
                    AddSelectedLocation(_selectedLocationList.ElementAt(_currentSelectedLocationIndex));
            }
        }

        private void AddStoreLocationsComplete(SelectStoreLocationViewModel vm)
        {
            // Unsubscribing first makes the completion run only once per subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<SelectStoreLocationViewModel>>().Unsubscribe(AddStoreLocationsComplete);
            // The view is left before the filled IssueStockDTO is published to whatever is waiting
            // for it.
            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Publish(this.Model);
        }

        private void OnStoreLocationSelected()
        {
            if (IsValidSelection())
            {
                // Selected rows include alternatives as well as primaries. The list is never empty
                // here because IsValidSelection found a primary, and a primary row is always
                // selected.
                var list = StoreLocations.Where(x => x.IsSelected).ToList();

                // The model's locations are rebuilt from scratch, so any earlier selection on the
                // model is replaced.
                this.Model.StoreLocations = new List<IssueStockStoreLocationDTO>();

                _selectedLocationList = list;
                _currentSelectedLocationIndex = 0;
                
                // Unsubscribing before subscribing keeps the handler from being attached twice if
                // Finish is pressed again after an unfinished pass.
                EventAggregator.GetEvent<CompositePresentationEvent<SelectStoreLocationViewModel>>().Unsubscribe(AddStoreLocationsComplete);
                EventAggregator.GetEvent<CompositePresentationEvent<SelectStoreLocationViewModel>>().Subscribe(AddStoreLocationsComplete);

                AddSelectedLocation(_selectedLocationList.ElementAt(_currentSelectedLocationIndex));
            }
        }
        
        /// <summary>
        /// Fetches the configured expired-stock warning and fills in this row's location name and
        /// expiry date before showing it.
        /// </summary>
        private void Warning(IssueStockStoreLocationDTO dto)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>
                (new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (int)EnumeratedValueEnum.StockIssueExpiredStock,
                        Type = EnumeratedTypeEnum.StockExpired
                    }
                },
                    response =>
                    {
                        response.Entity.StoreLocationName = dto.StoreLocationName;
                        response.Entity.StockExpiryDate = (DateTime)dto.ExpiryDate.GetValueOrDefault();

                        RaiseWarningScreen(response.Entity);
                    });
        }

        private void RaiseWarningScreen(WarningDTO warningDto)
        {
            // WarningConfirmed is subscribed before the popup opens. The warning is handed to the
            // popup view through the PopupRegion context.
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>()
                .Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = warningDto;
            RegionManager.RequestNavigate("PopupRegion".ToString(),
                "WarningView".ToString());
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            // A null result adds nothing and leaves the walk stopped on this row, so the operator
            // stays on this screen. Pressing Finish again restarts from the first row.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>()
                   .Unsubscribe(WarningConfirmed);

            _warningDTO = dto;

            if (dto != null)
            {
                // saving operator
                _expiredStock.HasExpiredAcknowledged = true;
                _expiredStock.ExpiredConfirmationOperator = dto.OperatorId;

                // Add the expired stock to the list
                this.Model.StoreLocations.Add(_expiredStock);
                _currentSelectedLocationIndex++;

                if (_currentSelectedLocationIndex == _selectedLocationList.Count)
                {
                    // Publishes null instead of a row; AddStoreLocationsComplete ignores its
                    // argument, so completion behaves the same either way.
                    EventAggregator.GetEvent<CompositePresentationEvent<SelectStoreLocationViewModel>>().Publish(null);
                }
                else
                    AddSelectedLocation(_selectedLocationList.ElementAt(_currentSelectedLocationIndex));
            }
        }

        private void Cancel()
        {
            // Publishing null tells listeners that no selection was made; unlike completion, the
            // event is published before the view is left.
            EventAggregator.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Publish(null);
            GoBack();
        }

        private void GetStoreLocations()
        {
            // Searches receive-stock records for this stock within the source area; rows are
            // rebuilt only when the response arrives.
            DataService.DispatchRequest<SearchReceiveStockRequest, ReceiveStockSearchResponse>
                (new SearchReceiveStockRequest
                {
                    EntityFilter = new Common.TransferObjects.Stock.ReceiveStockFilterDTO
                    {
                        StockId = this.Model.StockId,
                        StockAreaLocationId = _fromAreaLocationId
                    }
                },
                    response =>
                    {
                        ResetStoreLocationSelection(response.Entities);
                    });
        }

        /// <summary>
        /// Rebuilds the rows sorted by store location name and marks those matching the model's
        /// existing locations. A match is found by receive-stock id first, then by store location
        /// and batch, then by store location alone, taking the earliest expiry. Each match gets its
        /// primary or alternative flag, and its quantity is capped at what remains: an issue
        /// quantity of 10 with 4 remaining gives 4. With a null result the list stays empty.
        /// </summary>
        private void ResetStoreLocationSelection(IList<Common.TransferObjects.Stock.ReceiveStockHeaderDTO> receiveStocks)
        {
            this.StoreLocations = new ObservableCollection<SelectStoreLocationViewModel>();
            if (receiveStocks != null)
            {
                foreach (var stock in receiveStocks.OrderBy(x => x.StoreLocation).ToList())
                {
                    this.StoreLocations.Add(new SelectStoreLocationViewModel(stock));
                }

                if (this.Model.StoreLocations.Count > 0)
                {
                    foreach (var loc in this.Model.StoreLocations)
                    {
                        SelectStoreLocationViewModel vm = null;

                        // First try and find the actual reference
                        if (loc.RecieveStockId.HasValue)
                        {
                            vm = StoreLocations.Where(x => x.ReceiveStock.Id == loc.RecieveStockId.Value).FirstOrDefault();
                        }

                        // if it still can't find, look by batch and expiry date
                        if (vm == null)
                        {
                            if (!string.IsNullOrEmpty(loc.BatchReference))
                            {
                                vm = StoreLocations.Where(x => x.ReceiveStock.StoreLocationId == loc.StoreLocationId &&
                                    x.ReceiveStock.BatchReference == loc.BatchReference).OrderBy(x => x.ReceiveStock.ExpiryDate).FirstOrDefault();
                            }
                            else
                            {
                                vm = StoreLocations.Where(x => x.ReceiveStock.StoreLocationId == loc.StoreLocationId).OrderBy(x => x.ReceiveStock.ExpiryDate).FirstOrDefault();
                            }
                        }

                        // We can't find it anywhere, so don't try and attaching in.
                        if (vm != null)
                        {
                            vm.IsAlternative = loc.IsAlternative;
                            vm.IsPrimary = !loc.IsAlternative;
                            vm.RequiredQuantity = loc.IssueQuantity <= vm.ReceiveStock.RemainingQuantity
                            ? loc.IssueQuantity : vm.ReceiveStock.RemainingQuantity;
                        }
                    }
                }
            }

            // The sort puts selected rows first (true sorts after false, hence descending), then
            // non-alternatives before alternatives. LINQ ordering is stable, so location-name
            // order is kept within each group.
            this.StoreLocations = new ObservableCollection<SelectStoreLocationViewModel>(
                this.StoreLocations.OrderByDescending(x => x.IsSelected).ThenBy(x => x.IsAlternative).ToList());
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Guid.Parse throws if the "id" parameter is not a valid GUID.
            _fromAreaLocationName = GetValueFromContext("LocationName");
            _fromAreaLocationId = Guid.Parse(navigationContext.Parameters["id"]);
            // The stock to pick for arrives as the region's context, not as a navigation
            // parameter.
            this.Model = navigationContext.NavigationService.Region.Context as IssueStockDTO;
            this.RaisePropertyChanged(() => this.StockDescription);
            // Rows are loaded asynchronously, so StoreLocations is empty until the search response
            // arrives.
            GetStoreLocations();

            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
