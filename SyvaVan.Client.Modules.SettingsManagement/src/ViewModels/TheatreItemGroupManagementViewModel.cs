/*
 * Drives the theatre stock group list. It searches groups through the shared filter and offers
 * add, edit, filter, show-assigned-items, deactivate and reactivate actions. Add, edit, filter and
 * show-assigned-items open popups in PopupRegion, and edit and show-assigned-items pass the
 * selected group's id in the query. Whether an action is enabled depends on permissions and on the
 * selected group's state, and the selection-based commands are refreshed when the selection
 * changes. Users without admin rights can only search their default site location.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreItemGroupManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreItemGroupManagementViewModel : SearchResultsViewModel<TheatreItemGroupFilterDTO, TheatreItemGroupDTO>, ITheatreItemGroupManagementViewModel
    {
        #region Fields

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _showAssignedItemsCommand;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public TheatreItemGroupManagementViewModel() : base()
        {
            _addCommand = new DelegateCommand(AddSettings, CanAddSettings);
            _editCommand = new DelegateCommand(EditSettings, CanEditSettings);
            // No CanExecute predicate, so filtering is always available.
            _filterCommand = new DelegateCommand(FilterGroup);
            _showAssignedItemsCommand = new DelegateCommand(ShowAssignedItems, CanShowAssignedItems);
        }

        #endregion Constructors

        #region Properties

        public override string Title => "Theatre Stock Group Management";

        public bool IsAdminUser => AuthorizationService.HasCaldaLiaAdminRights;

        public ICommand AddCommand => _addCommand;

        public ICommand EditCommand => _editCommand;

        public ICommand FilterCommand => _filterCommand;

        public ICommand ShowAssignedItemsCommand => _showAssignedItemsCommand;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Depends only on permission, not on the selection, so OnSelectedResultChanged does not
        /// refresh it.
        /// </summary>
        private bool CanAddSettings()
        {
            return AuthorizationService.HasPermission(PermissionEnum.HealthEdgeTheatreItemGroupManagement_Add);
        }

        private void AddSettings()
        {
            if (!CanAddSettings())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "TheatreItemGroupAddEditView");
        }

        private bool CanEditSettings()
        {
            // Inactive groups cannot be edited, even with the Edit permission.
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.HealthEdgeTheatreItemGroupManagement_Edit);
        }

        private void EditSettings()
        {
            if (!CanEditSettings())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery
            {
                { "id", SelectedResult.Id.ToString()}
            };
            NavigateToView("PopupRegion", "TheatreItemGroupAddEditView", parameters);
        }

        private void FilterGroup()
        {
            // Passes the current Filter to the filter popup, with a null query.
            NavigateToView("PopupRegion", "TheatreItemGroupFilterView", null,Filter);
        }

        private void ShowAssignedItems()
        {
            // Sends both the group's id and its description as query parameters.
            UriQuery parameters = new UriQuery
            {
                { "id", SelectedResult.Id.ToString()},
                { "TheatreStockGroupDescription", SelectedResult.Description}
            };

            NavigateToView("PopupRegion", "TheatreItemGroupAssignedItemsView", parameters);
        }

        protected bool CanShowAssignedItems()
        {
            // A group with no assigned items disables the command. For example, AssignedItems 0
            // gives false and 3 gives true.
            return SelectedResult != null && SelectedResult.AssignedItems > 0;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Only the commands whose CanExecute reads SelectedResult are refreshed here.
            _editCommand.RaiseCanExecuteChanged();
            _showAssignedItemsCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreItemGroupDTO>> callback)
        {
            // Non-admin users always search their default site location, which replaces any site
            // set in the filter. Admin users search with whatever site the filter already holds.
            if (!IsAdminUser)
                Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            DataService.DispatchRequest<SearchTheatreItemGroupRequest, TheatreItemGroupSearchResponse>(new SearchTheatreItemGroupRequest { EntityFilter = Filter },
                response => { callback(response); });
        }

        protected override bool CanDeactivate()
        {
            // Only active groups can be deactivated, the opposite of CanActivate's check for
            // inactive ones.
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.HealthEdgeTheatreItemGroupManagement_Deactivate);
        }

        protected override void DispatchDeactivateRequest()
        {
            // The empty response is handed to OnDispatchedDeactivateRequest rather than to a
            // callback parameter.
            DataService.DispatchRequest<RemoveTheatreItemGroupReasonRequest, EmptyResponse>(new RemoveTheatreItemGroupReasonRequest { EntityId = SelectedResult.Id },
                response => { OnDispatchedDeactivateRequest(response); });
        }

        protected override bool CanActivate()
        {
            // Reactivation checks the selection, the inactive state and the same permission that
            // deactivation requires.
            return SelectedResult != null
                && !SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.HealthEdgeTheatreItemGroupManagement_Deactivate);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The reactivation response is passed straight to the caller's callback.
            DataService.DispatchRequest<RecoverTheatreItemGroupRequest, EmptyResponse>(new RecoverTheatreItemGroupRequest { EntityId = SelectedResult.Id },
                response => { callback(response); });
        }

        #endregion Methods
    }
}
