/*
 * Provides a popup for choosing a vehicle that is not already on a route at the operator's default
 * site, and then carries on with a route start. DespatchSelectRouteViewModel supplies the
 * schedule, route and collection-only flag through navigation parameters, and OK stays disabled
 * until a vehicle is chosen. For a normal route the popup closes itself and opens the despatch
 * screen with the chosen vehicle. For a collection-only route it saves a route with no trolleys
 * and, once the user dismisses the confirmation, closes and publishes the ScheduleDTO event that
 * the route list is waiting for.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Windows.Input;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.TransferObjects;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchSelectVehicleViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchSelectVehicleViewModel : NavigationAwareViewModel, IDespatchSelectVehicleViewModel
    {
        #region fields
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Set from navigation parameters in OnNavigatedToView; both route flows read
        /// _scheduleId.Value, so they depend on an "id" having been passed.
        /// </summary>
        private Guid? _scheduleId;
        private string _routeId;
        private bool _isCollectionOnlyRoute;
        private Guid? _vehicleId;
        private ObservableCollection<ForeignKeyItem> _vehicles;
        #endregion

        #region constructor
        public DespatchSelectVehicleViewModel()
        {
            _okCommand = new DelegateCommand(SelectVehicle, CanSelectVehicle);

            _cancelCommand = new DelegateCommand(Cancel);
        }
        #endregion

        #region commands
        public string Title
        {
            get { return "Select Vehicle"; }
        }

        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public Guid? VehicleId
        {
            get { return _vehicleId; }
            set 
            {
                if (_vehicleId != value)
                {
                    _vehicleId = value;
                    RaisePropertyChanged(() => VehicleId);
                    // OK depends on a vehicle being chosen, so its enabled state is rechecked on
                    // each change.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Vehicles
        {
            get { return _vehicles; }
            set
            {
                if (_vehicles != value)
                {   
                    _vehicles = value;
                    RaisePropertyChanged(() => Vehicles);
                }
            }
        }
        #endregion

        #region data
        protected override void InitViewData()
        {
            base.InitViewData();

            // Only vehicles not already on a route at the operator's default site are offered.
            GetVehiclesNotOnRouteRequest request = new GetVehiclesNotOnRouteRequest()
            {
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

            DataService.DispatchRequest<GetVehiclesNotOnRouteRequest, VehicleListResponse>
                (request,
                (response) =>
                {
                    Vehicles = new ObservableCollection<ForeignKeyItem>(response.Entities);
                    RaisePropertyChanged(() => Vehicles);
                }
            );
        }
        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            _scheduleId = GetIdFromContextParameter("id");
            _routeId = GetValueFromContext("RouteId");
            // A null result becomes false through GetValueOrDefault, which sends OK down the
            // normal despatch path.
            _isCollectionOnlyRoute = GetValueFromContextBool("CollectionOnly").GetValueOrDefault();

            // Any earlier choice is cleared, so OK starts disabled each time this view is
            // navigated to.
            VehicleId = null;
            RaisePropertyChanged(() => VehicleId);            
        }

        private void SelectVehicle()
        {
            if (_isCollectionOnlyRoute)
            {
                CreateCollectionOnlyRoute();
            }
            else
            {
                GoToDespatchScreen();
            }
        }

        private void GoToDespatchScreen()
        {
            //get the schedule
            UriQuery query = new UriQuery();
            // Passes on the same keys that AddItemsToRoute sends to DespatchTransportRouteView,
            // minus ScheduledRouteId, because no scheduled route exists yet.
            query.Add("id", _scheduleId.Value.ToString());
            query.Add("RouteId", _routeId);
            query.Add("VehicleId", VehicleId.Value.ToString());

            //navigate to the despatch screen
            GoBack();
            NavigateToView("PopupRegion", "DespatchTransportRouteView", query);
        }

        private bool CanSelectVehicle()
        {
            return (_vehicleId.HasValue);
        }

        private void Cancel()
        {
            GoBack();
        }

        /// <summary>
        /// Saves a route with no trolleys; once it is created, the ScheduleDTO event tells the route
        /// list that opened this popup to close.
        /// </summary>
        private void CreateCollectionOnlyRoute()
        {
            // An empty trolley list with IsUpdateSchedule false saves a new route carrying
            // nothing; AuthorizationService.OperatorId must have a value here.
            CreateScheduledRouteDTO scheduledRoute = new CreateScheduledRouteDTO
            {
                ExpectedVehicleId = VehicleId.Value,
                ScheduleId = _scheduleId.Value,
                ExpectedOperatorId = AuthorizationService.OperatorId.Value,
                Trolleys = new System.Collections.Generic.List<DespatchTransportTrolleyDTO>(),
                IsUpdateSchedule = false
            };

            SaveScheduledRouteRequest request = new SaveScheduledRouteRequest()
            {
                Entity = scheduledRoute,
                IsCollectionOnlyRouteCreation = true
            };

            DataService.DispatchRequest<SaveScheduledRouteRequest, SaveScheduledRouteResponse>
                (request,
                (response) =>
                {
                    // When IsSuccess is false the callback does nothing, so the popup stays open
                    // with the vehicle still selected.
                    if (response.IsSuccess)
                    {
                        const string message = "Collection Only Route has been added to the schedule";

                        RaiseNotificationRequest("Collection Only Route created", message,
                            () =>
                            {
                                GoBack();
                                // Fires only after the user acknowledges the notification and the
                                // popup has gone back; ScheduledCollectionRouteCreated ignores the
                                // null payload and navigates back.
                                EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Publish(null);
                            });                                
                    }
                }
            );
        }
    }
}
