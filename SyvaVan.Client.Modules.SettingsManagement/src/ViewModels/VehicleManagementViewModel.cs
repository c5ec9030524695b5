/*
 * Drives the vehicle search results screen. It builds add, filter and edit commands that open
 * views in "PopupRegion", and sends search, deactivate and recover requests through DataService.
 * Every search overwrites the filter's SiteLocationId with the user's default site. Add is
 * re-evaluated when the view is navigated to and edit when the selection changes, since their
 * permission and selection checks can change then. Deactivation first asks the user for a reason
 * and sends the request only after confirmation.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Logistics;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IVehiclesManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class VehicleManagementViewModel : SearchResultsViewModel<VehicleFilterDTO, VehicleHeaderDTO>, IVehiclesManagementViewModel, INavigationAwareViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _editCommand;

        [ImportingConstructor]
        public VehicleManagementViewModel()
        {
            // Filter has no can-execute predicate, so it is always enabled, while add and edit
            // depend on permissions and selection.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _filterCommand = new DelegateCommand(FilterItem);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            
        }
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        private void FilterItem()
        {
            // The current Filter is handed to the filter view as a navigation parameter, which is
            // how the filter view gets the filter it edits.
            NavigateToView("PopupRegion", "VehiclesFilterView", null, Filter);
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddVehicle);
        }

        private void Add()
        {
            // Add and Edit check their own predicate again and throw, so running them while the
            // command would be disabled fails loudly instead of navigating.
            if (!CanAdd())
                throw new InvalidOperationException();
            
            NavigateToView("PopupRegion", "VehicleAddEditView");
        }

        public bool CanEdit()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditVehicle);
        }

        private void Edit()
        {
            if (!CanEdit())
                throw new InvalidOperationException();
            // The selected vehicle's Id goes into the query under "id"; Add opens the same view
            // with no query.
            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "VehicleAddEditView", uriQuery);
        }

        /// <summary>
        /// Returning true makes the base refresh the results when the popup closes back to this
        /// view, so saved or added vehicles appear.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<VehicleHeaderDTO>> callback)
        {
            // Applied on every search, so any SiteLocationId the filter view left in Filter is
            // replaced with the default site before the request is sent.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // The cast fixes the response type of DispatchRequest as VehicleSearchResponse for the
            // base callback.
            DataService.DispatchRequest(new SearchVehiclesRequest { EntityFilter = Filter },
                (Action<VehicleSearchResponse>)callback);
        }

        public override string Title
        {
            get { return "Vehicle Management"; }
        }

        protected override bool CanDeactivate()
        {
            // Deactivation needs an active selection, the permission, and a status other than
            // DBDeleted, DBSaved or Loan. For example, an active vehicle with status Loan cannot
            // be deactivated even with the permission.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.DeactivateActivateVehicle) && SelectedResult.Status != TrackedEntityStatusEnum.DBDeleted && SelectedResult.Status != TrackedEntityStatusEnum.DBSaved && SelectedResult.Status != TrackedEntityStatusEnum.Loan;
        }

        protected override void DispatchDeactivateRequest()
        {
            if (CanDeactivate())
            {

                // The reason prompt starts empty and allows at most 50 characters. If the user
                // cancels, nothing is sent.
                RaiseQuickTextRequest("Enter Reason",
                    new QuickTextDTO
                    {
                        UserPrompt = "Please enter the reason for deactivating the vehicle",
                        MaxQuickTextLength = 50,
                        QuickText = String.Empty
                    }, (bool confirmed, QuickTextDTO content) =>
                    {
                        // SelectedResult is read when the user confirms, not when the prompt
                        // opened. The response goes to OnDispatchedDeactivateRequest instead of a
                        // passed-in callback.
                        if (confirmed)
                            DataService.DispatchRequest<RemoveVehicleRequest, EmptyResponse>(
                                new RemoveVehicleRequest
                                {
                                    EntityId = SelectedResult.Id,
                                    DeactivationReason = content.QuickText
                                }, response => { OnDispatchedDeactivateRequest(response); });
                    });
            }
        }
        /// <summary>
        /// Unlike deactivation, activation does not look at Status; an inactive selection and the
        /// permission are enough.
        /// </summary>
        protected override bool CanActivate()
        {
                return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.DeactivateActivateVehicle);
        }

        /// <summary>
        /// If CanActivate is false, no request is sent and callback is never invoked.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            if (CanActivate())
            {
                    DataService.DispatchRequest<RecoverVehicleRequest, EmptyResponse>(
                        new RecoverVehicleRequest { EntityId = SelectedResult.Id },
                        response => { callback(response); });
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Only edit depends on the selection; add depends on permission alone and is refreshed
            // on navigation instead.
            _editCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext,
            Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Refreshed on each arrival at the view, after the base navigation logic, so the add
            // button reflects the current permissions.
            _addCommand.RaiseCanExecuteChanged();
        }

        protected override string DeactivateConfirmMessage { get { return "Are you sure you wish to remove the selected vehicle?"; } }
        protected override string ActivateConfirmMessage { get { return "Are you sure you wish to activate the selected vehicle?"; } }
        
    }
}
