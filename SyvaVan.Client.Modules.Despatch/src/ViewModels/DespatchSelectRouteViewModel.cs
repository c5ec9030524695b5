/*
 * Lets the user pick either a schedule from a search of today's undespatched schedules or a route
 * that is already despatched, and then start one of three popup flows. Search results come through
 * the base class's filter and DispatchSearchRequest path, and each search response also reloads
 * the despatched routes list. Picking a schedule clears the despatched-route choice and the
 * reverse, and both changes refresh the three commands. Starting a normal or collection-only route
 * subscribes a one-shot handler to the shared ScheduleDTO event, and that handler navigates back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Logistics.Schedule;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// KeepAlive false makes Prism remove this view from its region once the view is deactivated.
    /// </summary>
    [Export(typeof(IDespatchSelectRouteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchSelectRouteViewModel : SearchResultsViewModel<ScheduleFilterDTO, ScheduleHeaderDTO>, IDespatchSelectRouteViewModel
    {
        /// <summary>
        /// Holds the routes already despatched, loaded after each search response; it is null until
        /// the first load and again after returning from a child view.
        /// </summary>
        private ObservableCollection<ScheduledRouteHeaderDTO> _despatchedRoutes;
        /// <summary>
        /// Kept mutually exclusive with SelectedResult by the two selection-change methods.
        /// </summary>
        private ScheduledRouteHeaderDTO _selectedDespatchedRoute;

        /// <summary>
        /// Each command needs the CanStartScheduledRoute permission plus a selection; only the two
        /// selection-change methods refresh their enabled state.
        /// </summary>
        private DelegateCommand _startRouteCommand;
        private DelegateCommand _addItemsToRouteCommand;
        private DelegateCommand _startCollectionOnlyRouteCommand;

        [ImportingConstructor]
        public DespatchSelectRouteViewModel()
        {
            _startRouteCommand = new DelegateCommand(StartRoute, CanStartRoute);

            _addItemsToRouteCommand = new DelegateCommand(AddItemsToRoute, CanAddItemsToRoute);

            _startCollectionOnlyRouteCommand = new DelegateCommand(StartCollectionOnlyRoute, CanStartCollectionOnlyRoute);
        }

        #region commands
        public ICommand StartRouteCommand
        {
            get { return _startRouteCommand; }
        }

        public ICommand AddItemsToRouteCommand
        {
            get { return _addItemsToRouteCommand; }
        }

        public ICommand StartCollectionOnlyRouteCommand
        {
            get { return _startCollectionOnlyRouteCommand; }
        }

        private void StartRoute()
        {
            //subscribe to the ScheduledRouteCreated event
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledRouteCreated);
            // Both handlers are removed before one is added, so repeated starts, or a switch
            // between the normal and collection-only start, leave at most one handler on the
            // shared event.
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledCollectionRouteCreated);
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Subscribe(ScheduledRouteCreated);

            //get the schedule id
            UriQuery query = new UriQuery();
            // DespatchSelectVehicleViewModel reads these back as "id" and "RouteId";
            // "CollectionOnly" goes as the string "False".
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("RouteId", SelectedResult.RouteId.ToString());
            query.Add("CollectionOnly", false.ToString());

            // On OK, the vehicle picker either opens DespatchTransportRouteView or saves a
            // collection-only route, depending on CollectionOnly.
            NavigateToView("PopupRegion", "DespatchSelectVehicleView", query);
        }

        /// <summary>
        /// The handler removes itself first, so a later publish of the same event type does not
        /// trigger a second GoBack.
        /// </summary>
        private void ScheduledRouteCreated(ScheduleDTO schedule)
        {
            //unsibscribe from the ScheduledRouteCreated event
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledRouteCreated);

            //when the route has been succesfully created, navigate backwards in the journal to retain
            //the state of the currently selected schedule
            GoBack();
        }

        /// <summary>
        /// Its condition is the same as CanStartCollectionOnlyRoute: a schedule must be selected
        /// and the operator must hold the permission.
        /// </summary>
        private bool CanStartRoute()
        {
            return ((SelectedResult != null) && (AuthorizationService.HasPermission(PermissionEnum.CanStartScheduledRoute)));
        }

        private void AddItemsToRoute()
        {
            //get the schedule
            UriQuery query = new UriQuery();
            // Vehicle selection is skipped here because the despatched route already carries its
            // vehicle, so all four ids go straight to the despatch screen.
            query.Add("ScheduledRouteId", SelectedDespatchedRoute.Id.ToString()); //this is the scheduled route
            query.Add("id", SelectedDespatchedRoute.ScheduleId.ToString()); //this is the schedule
            query.Add("RouteId", SelectedDespatchedRoute.RouteId.ToString());
            query.Add("VehicleId", SelectedDespatchedRoute.VehicleId.ToString());

            //navigate to the despatch screen
            NavigateToView("PopupRegion", "DespatchTransportRouteView", query);
        }

        private bool CanAddItemsToRoute()
        {
            // Uses the route-start permission but depends on SelectedDespatchedRoute instead of
            // SelectedResult.
            return ((SelectedDespatchedRoute != null) && (AuthorizationService.HasPermission(PermissionEnum.CanStartScheduledRoute)));
        }

        private bool CanStartCollectionOnlyRoute()
        {
            return ((SelectedResult != null) && (AuthorizationService.HasPermission(PermissionEnum.CanStartScheduledRoute)));
        }

        private void StartCollectionOnlyRoute()
        {
            //subscribe to the ScheduledCollectionRouteCreated event
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledRouteCreated);
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledCollectionRouteCreated);
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Subscribe(ScheduledCollectionRouteCreated);

            //get the schedule id
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("RouteId", SelectedResult.RouteId.ToString());
            // The parameters match StartRoute except that CollectionOnly is "True", which makes
            // the vehicle picker save an empty route instead of opening the despatch screen.
            query.Add("CollectionOnly", true.ToString());

            NavigateToView("PopupRegion", "DespatchSelectVehicleView", query);
        }

        /// <summary>
        /// DespatchSelectVehicleViewModel publishes this event with a null payload, so the schedule
        /// argument is never read.
        /// </summary>
        private void ScheduledCollectionRouteCreated(ScheduleDTO schedule)
        {
            //unsibscribe from the ScheduledCollectionRouteCreated event
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScheduleDTO>>().Unsubscribe(ScheduledCollectionRouteCreated);

            //when the route has been succesfully created, navigate backwards in the journal to retain
            //the state of the currently selected schedule
            GoBack();    
        }
        #endregion

        /// <summary>
        /// The request is sent with no properties set, so the current schedule filter's site and
        /// date do not narrow this list here.
        /// </summary>
        private void GetDespatchedRoutes()
        {
            GetDepatchedScheduledRoutesRequest request = new GetDepatchedScheduledRoutesRequest();

            DataService.DispatchRequest<GetDepatchedScheduledRoutesRequest, GetDepatchedScheduledRoutesResponse>
                (request,
                (dtoResponse) =>
                {
                    // The collection reference is replaced rather than edited, so the setter's
                    // reference check passes and the bound list is notified.
                    DespatchedRoutes = new ObservableCollection<ScheduledRouteHeaderDTO>(dtoResponse.Entities);
                });
        }

        public ObservableCollection<ScheduledRouteHeaderDTO> DespatchedRoutes
        {
            get { return _despatchedRoutes; }
            set
            {
                // The comparison is by reference: assigning the same instance raises no
                // notification.
                if (_despatchedRoutes != value)
                {
                    _despatchedRoutes = value;
                    RaisePropertyChanged(() => DespatchedRoutes);
                }
            }
        }

        public ScheduledRouteHeaderDTO SelectedDespatchedRoute
        {
            get { return _selectedDespatchedRoute; }
            set
            {
                // No PropertyChanged is raised here; OnSelectedDespatchedRouteChanged does the
                // follow-up work.
                if (_selectedDespatchedRoute != value)
                {
                    _selectedDespatchedRoute = value;
                    OnSelectedDespatchedRouteChanged();
                }
            }
        }

        public override string Title
        {
            get { return "Select Route"; }
        }

        protected override void CreateDefaultFilter(Action<ScheduleFilterDTO> callback)
        {
            // The base class builds the filter and passes it here, so these defaults are in place
            // before the caller's callback receives it.
            base.CreateDefaultFilter(
                (filter) =>
                {
                    filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                    // Only the date of the regional time is kept, so 14:30 on a day becomes 00:00
                    // that day, and Kind Unspecified leaves it with no UTC or local marking.
                    filter.ForDate = DateTime.SpecifyKind(GetCurrentDateAndTimeInRegion().Date, DateTimeKind.Unspecified);
                    // Schedules that are already despatched drop out of the search and appear in
                    // DespatchedRoutes instead.
                    filter.ExcludeAlreadyDespatched = true;
                    filter.TransferPointId = AuthorizationService.WorkstationTransferPointId;

                    callback(filter);
                }
            );
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ScheduleHeaderDTO>> callback)
        {
            SearchScheduleRequest request = new SearchScheduleRequest
            {
                EntityFilter = Filter
            };

            DataService.DispatchRequest<SearchScheduleRequest, ScheduleSearchResponse>
                (request,
                (response) =>
                {
                    // Results are handed back first, then the despatched routes are reloaded, so
                    // both lists refresh on every search.
                    callback(response);
                    GetDespatchedRoutes();
                });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Selecting a schedule deselects any despatched route;
            // OnSelectedDespatchedRouteChanged does the reverse.
            if (SelectedResult != null)
            {
                SelectedDespatchedRoute = null;
            }

            // Commands refresh on every change, including clearing to null.
            _startRouteCommand.RaiseCanExecuteChanged();

            _addItemsToRouteCommand.RaiseCanExecuteChanged();

            _startCollectionOnlyRouteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Setting SelectedResult to null re-enters OnSelectedResultChanged, which only refreshes
        /// commands for null, so there is no loop.
        /// </summary>
        private void OnSelectedDespatchedRouteChanged()
        {
            if (SelectedDespatchedRoute != null)
            {
                SelectedResult = null;
            }

            _startRouteCommand.RaiseCanExecuteChanged();

            _addItemsToRouteCommand.RaiseCanExecuteChanged();

            _startCollectionOnlyRouteCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            //when this method is hit it should mean that we are coming back to this view from
            //a child view that has just perfomed some task. As such its likely that the list of 
            //scheduled routes may have changed
            _despatchedRoutes = null;
            // The field is set directly, bypassing the setter, and the explicit notification
            // empties the bound list until the next search response reloads it through
            // GetDespatchedRoutes.
            RaisePropertyChanged(() => DespatchedRoutes);

        }
    }
}
