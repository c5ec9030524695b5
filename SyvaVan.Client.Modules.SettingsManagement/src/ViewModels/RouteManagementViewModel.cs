/*
 * Drives a Prism screen that lists routes from a search and lets the user filter, add, edit,
 * activate, deactivate and resync them with the bookings engine. The base search-results class
 * calls the overridden hooks here to build the default filter, send the search and activation
 * requests and report selection changes, while this class supplies route-specific requests and
 * permission checks. Most command predicates read SelectedResult and the authorization service, so
 * their enablement is re-raised whenever the selection changes or the view activates. Filter, add
 * and edit open popup views in the named popup region rather than changing data directly.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using Common;
    using Common.Enums;
    using Common.Requests;
    using Common.Requests.Bookings;
    using Common.Requests.Logistics;
    using Common.Responses;
    using Common.Responses.Transport;
    using Common.TransferObjects.Logistics;
    using Infrastructure.ViewModels;

    /// <summary>
    /// Exported to MEF under its interface; KeepAlive false tells Prism to drop this instance from
    /// the region once it is deactivated, so no state is kept between visits.
    /// </summary>
    [Export(typeof(IRouteManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RouteManagementViewModel : SearchResultsViewModel<RouteFilterDTO, RouteHeaderDTO>, IRouteManagementViewModel
    {
        #region Fields (4) 

        /// <summary>
        /// Held as DelegateCommand rather than ICommand so RaiseCanExecuteChanged can be called on
        /// them when selection or view state changes.
        /// </summary>
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _resyncBookingEngineCommand;

        #endregion Fields 

        #region Constructors (1) 

        [ImportingConstructor]
        public RouteManagementViewModel()
        {
            // Created without a predicate, so filtering is enabled regardless of selection or
            // permissions.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _resyncBookingEngineCommand = new DelegateCommand(ResyncBookingEngine, CanResyncBookingEngine);
        }

        #endregion Constructors 

        #region Properties (9) 

        public override string Title
        {
            get
            {
                return "Route Management";
            }
        }

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        public ICommand ResyncBookingEngineCommand
        {
            get
            {
                return _resyncBookingEngineCommand;
            }
        }

        public bool IsResyncBookingEngineVisible
        {
            get
            {
                // Checks only the permission, so the button can be visible while the resync
                // command stays disabled until an active route is selected.
                return AuthorizationService.HasPermission(PermissionEnum.ManageBookingsEngine);
            }
        }

        protected override string DeactivateConfirmMessage
        {
            get
            {
                return "Are you sure you wish to disable the selected route?";
            }
        }

        protected override string ActivateConfirmMessage
        {
            get
            {
                return "Are you sure you wish to activate the selected route?";
            }
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        #endregion Properties 

        #region Methods (16) 

        // Public Methods (1) 

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        // Protected Methods (8) 

        protected override bool CanActivate()
        {
            // IsActive makes activate and deactivate mutually exclusive for a given route; both
            // are gated by the DeleteRoute permission rather than permissions of their own.
            return SelectedResult != null && !SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.DeleteRoute);
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.DeleteRoute);
        }

        protected override void CreateDefaultFilter(Action<RouteFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            // Runs after the base call and overwrites the site location on Filter with the user's
            // default site.
            this.Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Activation sends a recover request for the selected route's id and hands the raw
            // response to the caller's callback.
            DataService.DispatchRequest<RecoverRouteRequest, EmptyResponse>(new RecoverRouteRequest { EntityId = SelectedResult.Id },
                response => callback(response));
        }

        protected override void DispatchDeactivateRequest()
        {
            // Unlike activation, deactivation takes no callback and reports its outcome through
            // OnDispatchedDeactivateRequest.
            DataService.DispatchRequest<RemoveRouteRequest, EmptyResponse>(new RemoveRouteRequest { EntityId = SelectedResult.Id },
                response => OnDispatchedDeactivateRequest(response));
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<RouteHeaderDTO>> callback)
        {
            // Sends the current Filter unchanged, including whatever the filter popup has edited
            // on it.
            DataService.DispatchRequest<SearchRouteRequest, RouteSearchResponse>(new SearchRouteRequest { EntityFilter = Filter },
                callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit and resync depend on the selected route, so their enablement is re-evaluated
            // here; add does not, so it is refreshed on activation instead.
            this._editCommand.RaiseCanExecuteChanged();
            this._resyncBookingEngineCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            this._addCommand.RaiseCanExecuteChanged();
        }

        // Private Methods (7) 

        private void FilterItem()
        {
            NavigateToView("PopupRegion", "RouteFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddRoute);
        }

        private void AddItem()
        {
            // Repeats the predicate so a direct call while disabled throws
            // InvalidOperationException instead of opening the popup.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // Opens the add/edit view with no query and no parameter.
            NavigateToView("PopupRegion", "RouteAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.EditRoute);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            // Uses the same view as AddItem, but passes the selected route's id as the "id" query
            // value; AddItem sends no query.
            NavigateToView("PopupRegion", "RouteAddEditView", query, null);
        }

        private bool CanResyncBookingEngine()
        {
            return SelectedResult != null && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.ManageBookingsEngine);
        }

        private void ResyncBookingEngine()
        {
            if (!CanResyncBookingEngine())
            {
                throw new InvalidOperationException();
            }

            // The response content is ignored; the notification is raised whenever the request's
            // callback runs.
            DataService.DispatchRequest<ResyncBookingRouteRequest, EmptyResponse>(new ResyncBookingRouteRequest { RouteId = SelectedResult.Id },
                response => RaiseNotificationRequest("Resync Route", "This route has sent updated details to the bookings engine"));
        }

        #endregion Methods 
    }
}
