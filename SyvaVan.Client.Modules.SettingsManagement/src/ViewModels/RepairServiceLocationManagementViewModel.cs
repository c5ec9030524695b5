/*
 * Drives the repair/service location list screen by extending the generic search-results view
 * model. It adds commands that open the filter and add/edit popups and overrides its search,
 * activate and deactivate hooks. Each command's availability combines the current SelectedResult
 * with the user's permissions. The edit command's CanExecute is refreshed whenever the selection
 * changes. Filter is handed to the filter popup and sent with every search request. Deactivation
 * is refused locally, with a notification, while the selected location still has an active record.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IRepairServiceLocationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RepairServiceLocationManagementViewModel : SearchResultsViewModel<RepairServiceLocationFilterDTO, RepairServiceLocationHeaderDTO>, IRepairServiceLocationManagementViewModel
    {
        /// <summary>
        /// These fields are typed as DelegateCommand so that RaiseCanExecuteChanged can be called
        /// on them; the public properties expose them only as ICommand.
        /// </summary>
        private DelegateCommand _filterRepairServiceLocationCommand;
        private DelegateCommand _addRepairServiceLocationCommand;
        private DelegateCommand _editRepairServiceLocationCommand;
        [ImportingConstructor]
        public RepairServiceLocationManagementViewModel()
        {
            // The filter command has no CanExecute check, so it stays enabled.
            _filterRepairServiceLocationCommand = new DelegateCommand(FilterRepairServiceLocation);
            // Add depends only on permission, not on the selection, and its CanExecute is never
            // refreshed in this class.
            _addRepairServiceLocationCommand = new DelegateCommand(AddRepairServiceLocation, CanAddRepairServiceLocation);
            _editRepairServiceLocationCommand = new DelegateCommand(EditRepairServiceLocation, CanEditRepairServiceLocation);
        }
        public override string Title
        {
            get { return "Repair/Service Location Management"; }
        }
        public ICommand FilterRepairServiceLocationCommand
        {
            get { return _filterRepairServiceLocationCommand; }
        }
        public ICommand AddRepairServiceLocationCommand
        {
            get { return _addRepairServiceLocationCommand; }
        }
        public ICommand EditRepairServiceLocationCommand
        {
            get { return _editRepairServiceLocationCommand; }
        }
        private void FilterRepairServiceLocation()
        {
            NavigateToView("PopupRegion", "RepairServiceLocationFilterView", null, Filter);
        }
        private bool CanAddRepairServiceLocation()
        {
            return AuthorizationService.HasPermission(PermissionEnum.RepairServiceLocationAdd);
        }
        private void AddRepairServiceLocation()
        {
            // The guard repeats the CanExecute check, so a direct call without permission throws
            // InvalidOperationException instead of opening the popup.
            if (!CanAddRepairServiceLocation())
            {
                throw new InvalidOperationException();
            }
            // No navigation parameters are passed here, unlike the edit path, which sends the
            // selected Id as "id".
            NavigateToView("PopupRegion", "RepairServiceLocationAddEditView");
        }
        private bool CanEditRepairServiceLocation()
        {
            // For example, a selected inactive location disables edit even for a user with the
            // edit permission; it must be activated first.
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.RepairServiceLocationEdit);
        }
        private void EditRepairServiceLocation()
        {
            if (!CanEditRepairServiceLocation())
            {
                throw new InvalidOperationException();
            }
            var navigationParameters = new UriQuery();
            // The Guid is sent in its string form under the key "id".
            navigationParameters.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "RepairServiceLocationAddEditView", navigationParameters);
        }
        /// <summary>
        /// Deactivation needs the Remove permission, while activation (below) needs the Add
        /// permission rather than Edit.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.RepairServiceLocationRemove);
        }
        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.RepairServiceLocationAdd);
        }
        protected override void DispatchDeactivateRequest()
        {
            // This check runs before any request. When it fails, the notification is shown,
            // nothing is sent, and OnDispatchedDeactivateRequest is not called.
            if (SelectedResult.HasActiveRecord)
            {
                var messageText = "This location has an active repair or service record." + Environment.NewLine + "Unable to remove this record.";
                RaiseNotificationRequest("Unable to Remove", messageText);
                return;
            }
            DataService.DispatchRequest<
                RemoveRepairServiceLocationRequest,
                EmptyResponse>(

                new RemoveRepairServiceLocationRequest
                {
                    EntityId = SelectedResult.Id
                },

                response =>
                    OnDispatchedDeactivateRequest(response));
        }
        /// <summary>
        /// Unlike deactivation, the caller supplies the callback that receives the response.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest<
                RecoverRepairServiceLocationRequest,
                EmptyResponse>(

                new RecoverRepairServiceLocationRequest
                {
                    EntityId = SelectedResult.Id
                },

                response =>
                    callback(response));
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit depends on SelectedResult, so its CanExecute must be re-evaluated here, after
            // the base handling. Without this, the button keeps the state it had for the previous
            // selection.
            _editRepairServiceLocationCommand.RaiseCanExecuteChanged();
        }
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<RepairServiceLocationHeaderDTO>> callback)
        {
            // The typed response can be handed to a callback that expects
            // SearchEntityResponse<RepairServiceLocationHeaderDTO>, so
            // RepairServiceLocationSearchResponse must be assignable to it.
            DataService.DispatchRequest<
                SearchRepairServiceLocationRequest,
                RepairServiceLocationSearchResponse>(

                new SearchRepairServiceLocationRequest
                {
                    EntityFilter = Filter
                },

                response => callback(response));
        }
    }
}
