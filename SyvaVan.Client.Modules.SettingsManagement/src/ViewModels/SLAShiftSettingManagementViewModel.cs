/*
 * Lists compliance shifts for the user's default site location and offers add, edit, suspend,
 * reinstate and remove actions on the selected row. Each action is a DelegateCommand whose
 * can-execute check combines the state of the selected row with the ComplianceSLAShiftManagement
 * permission. Each action method repeats that check and throws InvalidOperationException if it
 * fails. Add and edit open the add/edit view in PopupRegion. Suspend, reinstate and remove
 * dispatch a request and rerun the search through OnSuspendRequest. When the selection changes,
 * the selection-dependent commands and IsSuspendVisible are re-raised so the view can update.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Compliance;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Compliance;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// View model for SLA Shift list management
    /// </summary>
    [Export(typeof(ISLAShiftSettingManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SLAShiftSettingManagementViewModel :
        SearchResultsViewModel<ComplianceShiftFilterDTO, ComplianceShiftHeaderDTO>,
        ISLAShiftSettingManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _suspendCommand;
        private DelegateCommand _reinstateCommand;

        [ImportingConstructor]
        public SLAShiftSettingManagementViewModel()
        {
            // The commands are built once here. The add command depends only on permission, so it
            // is not re-raised when the selection changes.
            _addCommand = new DelegateCommand(AddShift, CanAddShift);
            _editCommand = new DelegateCommand(EditShift, CanEditShift);
            _suspendCommand = new DelegateCommand(SuspendShift, CanSuspendShift);
            _reinstateCommand = new DelegateCommand(ReinstateShift, CanReinstateShift);
        }

        public override string Title => "SLA Shift Management";

        // Commands
        public ICommand AddCommand => _addCommand;

        public ICommand EditCommand => _editCommand;

        public ICommand SuspendCommand => _suspendCommand;

        public ICommand ReinstateCommand => _reinstateCommand;

        /// <summary>
        /// Checks only the selection and its suspension flag, unlike CanSuspendShift, which also
        /// needs an active row and the permission.
        /// </summary>
        public bool IsSuspendVisible
        {
            get
            {
                return SelectedResult != null &&
                       SelectedResult.IsNotSuspended;
            }
        }

        private bool CanAddShift()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ComplianceSLAShiftManagement);
        }

        private void AddShift()
        {
            // Repeats the guard, so a direct call made while the check fails throws instead of
            // navigating.
            if (!CanAddShift()) throw new InvalidOperationException();
            NavigateToView("PopupRegion", "SLAShiftSettingAddEditView");
        }

        private bool CanEditShift()
        {
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(
                       PermissionEnum.ComplianceSLAShiftManagement);
        }

        private void EditShift()
        {
            if (!CanEditShift()) throw new InvalidOperationException();
            // The add path sends no query; this one sends the selected row's Guid as the "id"
            // value.
            var query = new UriQuery {{"id", SelectedResult.Id.ToString()}};
            NavigateToView("PopupRegion", "SLAShiftSettingAddEditView", query);
        }

        private bool CanSuspendShift()
        {
            // Example: an active, suspended row disables suspend and enables reinstate. An
            // inactive row disables suspend, reinstate and edit.
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && SelectedResult.IsNotSuspended
                   && AuthorizationService.HasPermission(
                       PermissionEnum.ComplianceSLAShiftManagement);
        }

        private void SuspendShift()
        {
            if (!CanSuspendShift()) throw new InvalidOperationException();
            var confirmMessage = "Are you sure you wish to temporarily suspend the selected record?" +
                                 Environment.NewLine + Environment.NewLine +
                                 "It will not be used to start or stop the SLA timer whilst suspended.";
            // The request is sent only if the user confirms, and SelectedResult.Id is read at that
            // moment rather than when the command ran.
            RaiseConfirmInteractionRequest("Suspend Shift", confirmMessage, confirm =>
            {
                if (confirm)
                {
                    DataService.DispatchRequest<ComplianceSuspendShiftRequest, EmptyResponse>(new ComplianceSuspendShiftRequest
                    {
                        EntityId = SelectedResult.Id
                    }, OnSuspendRequest);
                }
            });
        }

        /// <summary>
        /// Shared completion handler for suspend, reinstate and remove. It reruns the search when a
        /// response arrives; a null response leaves the list as it is.
        /// </summary>
        protected void OnSuspendRequest(EmptyResponse response)
        {
            if (response != null)
            {
                Search();
            }
        }

        private bool CanReinstateShift()
        {
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && SelectedResult.IsSuspended
                   && AuthorizationService.HasPermission(
                       PermissionEnum.ComplianceSLAShiftManagement);
        }

        private void ReinstateShift()
        {
            if (!CanReinstateShift()) throw new InvalidOperationException();
            var confirmMessage = "Are you sure you wish to reinstate the selected record?";
            RaiseConfirmInteractionRequest("Reinstate Shift", confirmMessage, confirm =>
            {
                if (confirm)
                {
                    // Reinstating reuses OnSuspendRequest, so it also refreshes the list.
                    DataService.DispatchRequest<ComplianceReinstateShiftRequest, EmptyResponse>(
                        new ComplianceReinstateShiftRequest
                        {
                            EntityId = SelectedResult.Id
                        }, OnSuspendRequest);
                }
            });
        }


        /// <summary>
        /// Removal is allowed for any active selected row, whether suspended or not, given the
        /// permission.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(
                       PermissionEnum.ComplianceSLAShiftManagement);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Sends removal of the selected id, and completion goes through the same refresh
            // handler.
            DataService.DispatchRequest<RemoveComplianceShiftRequest, EmptyResponse>(new RemoveComplianceShiftRequest
            {
                EntityId = SelectedResult.Id
            }, OnSuspendRequest);
        }

        protected override string DeactivateConfirmMessage
        {
            get
            {
                return "Are you sure you wish to remove the selected record?" + Environment.NewLine +
                       Environment.NewLine +
                       "This will no longer be used to start or stop the shift";
            }
        }

        protected override void CreateDefaultFilter(Action<ComplianceShiftFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            // The site location is set on Filter after the base call returns.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
        }

        public override bool RefreshWhenNavigatedBackToView => true;

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Only the selection-dependent commands are re-raised; the add command is not.
            _editCommand.RaiseCanExecuteChanged();
            _suspendCommand.RaiseCanExecuteChanged();
            _reinstateCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsSuspendVisible);
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ComplianceShiftHeaderDTO>> callback)
        {
            // ComplianceShiftSearchResponse is handed to a callback typed for
            // SearchEntityResponse<ComplianceShiftHeaderDTO>, so it must derive from that type.
            DataService.DispatchRequest<SearchComplianceShiftRequest, ComplianceShiftSearchResponse>(
                new SearchComplianceShiftRequest
                {
                    EntityFilter = Filter
                }, callback);
        }
    }
}
