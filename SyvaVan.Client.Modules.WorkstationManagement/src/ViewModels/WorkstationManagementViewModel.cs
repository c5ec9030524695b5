/*
 * Shows a searchable list of workstations and the actions an administrator can run on the selected
 * one. Each action is a DelegateCommand built in the constructor from an execute method and, for
 * most, a CanX guard that reads SelectedResult and AuthorizationService. OnSelectedResultChanged
 * re-queries those guards so buttons follow the selection. Actions that change server state first
 * ask for confirmation, then dispatch a request through DataService and re-run Search on reply so
 * the list shows the change. Edit and assignment actions instead open popup views, passing the
 * workstation id in a query, while searching, activation and deactivation plug into the base
 * SearchResultsViewModel through overrides.
 */
using FluentValidation;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.Enums;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets Prism drop the view model
    /// when its view is deactivated in the region, so each navigation to it builds a fresh
    /// instance.
    /// </summary>
    [Export(typeof(IWorkstationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WorkstationManagementViewModel : SearchResultsViewModel<WorkstationFilterDTO, WorkstationHeaderDTO>, IWorkstationManagementViewModel
    {
        #region Fields
        
        private DelegateCommand _filterCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _resetWorkstationLicenceCommand;
        private DelegateCommand _clearModuleCommand;
        private DelegateCommand _clearLoginCommand;
        private DelegateCommand _assignTransferLocationCommand;
        private DelegateCommand _assignHospitalCommand;
        private DelegateCommand _azureLicenceManagementCommand;

        #endregion

        #region Constructors
        [ImportingConstructor]
        public WorkstationManagementViewModel()
        {
            // FilterCommand and AzureLicenceManagementCommand get no guard and are always
            // executable; the other six pair an action with its CanX check.
            _filterCommand = new DelegateCommand(this.FilterItem);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _resetWorkstationLicenceCommand = new DelegateCommand(ResetWorkstationLicence, CanResetWorkstationLicence);
            _clearModuleCommand = new DelegateCommand(ClearModule, CanClearModule);
            _clearLoginCommand = new DelegateCommand(ClearLogin, CanClearLogin);
            _assignTransferLocationCommand = new DelegateCommand(AssignTransferLocation, CanAssignTransferLocation);
            _assignHospitalCommand = new DelegateCommand(AssignHospital, CanAssignHospital);
            _azureLicenceManagementCommand = new DelegateCommand(AzureLicenceManagement);

        }
        #endregion
        #region IWorkstationManagementViewModel Members

        public override string Title => "Workstation Management";

        public ICommand FilterCommand => _filterCommand;

        public ICommand EditCommand => _editCommand;

        public ICommand ResetWorkstationLicenceCommand => _resetWorkstationLicenceCommand;

        public ICommand ClearModuleCommand => _clearModuleCommand;

        public ICommand ClearLoginCommand => _clearLoginCommand;

        public ICommand AssignTransferLocationCommand => _assignTransferLocationCommand;

        public ICommand AssignHospitalCommand => _assignHospitalCommand;

        public ICommand AzureLicenceManagementCommand => _azureLicenceManagementCommand;

        /// <summary>
        /// Reflects AuthorizationService.IsCloudHosted; AzureLicenceManagementCommand itself
        /// carries no such check.
        /// </summary>
        public bool IsAzureLicenceManagementVisible => AuthorizationService.IsCloudHosted;

        #endregion

        #region Private Methods

        /// <summary>
        /// Needs an active, non-mobile row and the SystemsAdmin permission; mobile devices are also
        /// excluded from activate, deactivate and both assignment actions.
        /// </summary>
        private bool CanEdit()
        {
            return SelectedResult != null && 
                SelectedResult.IsActive && 
                !SelectedResult.IsMobileDevice &&
                AuthorizationService.HasPermission(PermissionEnum.SystemsAdmin);
        }

        private void Edit()
        {
            // Unlike the other actions, which return quietly when their guard fails, Edit throws
            // InvalidOperationException, so a direct call with no valid selection raises an error.
            if (!CanEdit())
                throw new InvalidOperationException();

            // The settings popup receives the selected workstation's Id, converted to text, as the
            // "id" query parameter.
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToView(RegionNames.PopupRegion, "WorkstationSettingsAddEditView", query);
        }

        
        /// <summary>
        /// Any selected row holding a licence qualifies, active or not and including mobile
        /// devices, and no permission is checked.
        /// </summary>
        private bool CanResetWorkstationLicence()
        {
            return SelectedResult != null && SelectedResult.HasLicence;
        }

        private void ResetWorkstationLicence()
        {
            // The guard is checked again here, so a direct call with no licensed selection does
            // nothing.
            if (!CanResetWorkstationLicence())
                return;

            // Nothing is sent unless the user confirms; on cancel the callback gets false and
            // skips the request.
            RaiseConfirmInteractionRequest("Reset Workstation Licence", "Are you sure you want reset the workstation licence?", confirmed =>
            {
                if (confirmed)
                {
                    var request = new ClearWorkstationLicenceRequest()
                    {
                        WorkstationId = SelectedResult.Id
                    };

                    // The empty response carries no data; its arrival only triggers Search so the
                    // list reloads from the server.
                    DataService.DispatchRequest<ClearWorkstationLicenceRequest, EmptyResponse>(request, response =>
                    {
                        Search();
                    });
                }
            });
        }
        
        /// <summary>
        /// Needs a non-empty module name and refuses the workstation this client runs on, matched
        /// by AuthorizationService.WorkstationId; a null or "" CurrentModuleName disables the
        /// command.
        /// </summary>
        private bool CanClearModule()
        {
            return SelectedResult != null 
                && SelectedResult.CurrentModuleName != null
                && SelectedResult.CurrentModuleName.Length > 0
                && SelectedResult.Id != AuthorizationService.WorkstationId;
        }

        private void ClearModule()
        {
            if (!CanClearModule())
                return;

            RaiseConfirmInteractionRequest("Clear Current Module", "Are you sure you want to clear the current module from the workstation?", confirmed =>
            {
                if (confirmed)
                {
                    var request = new ClearWorkstationModuleRequest()
                    {
                        WorkstationId = SelectedResult.Id
                    };

                    DataService.DispatchRequest<ClearWorkstationModuleRequest, EmptyResponse>(request, response =>
                    {
                        Search();
                    });
                }
            });
        }

        /// <summary>
        /// Only active, logged-in rows other than this client's own workstation qualify; an
        /// inactive row or IsLoggedIn false disables the command.
        /// </summary>
        private bool CanClearLogin()
        {
            return SelectedResult != null 
                && SelectedResult.IsActive 
                && SelectedResult.IsLoggedIn
                && SelectedResult.Id != AuthorizationService.WorkstationId;
        }

        private void ClearLogin()
        {
            if (!CanClearLogin())
                return;

            RaiseConfirmInteractionRequest("Logoff Workstation", "Are you sure you want to mark this workstation as not logged in?", confirmed =>
            {
                if (confirmed)
                {
                    var request = new ClearWorkstationLoginRequest()
                    {
                        WorkstationId = SelectedResult.Id
                    };

                    // Search reloads the list so IsLoggedIn shows the server's new state for the
                    // row.
                    DataService.DispatchRequest<ClearWorkstationLoginRequest, EmptyResponse>(request, response =>
                    {
                        Search();
                    });
                }
            });
        }

        /// <summary>
        /// Public and unguarded; opens the licence management popup with no query and no navigation
        /// argument.
        /// </summary>
        public void AzureLicenceManagement()
        {
            NavigateToView(RegionNames.PopupRegion, "WorkstationAzureLicenceManagementView", null, null);
        }

        private bool CanAssignTransferLocation()
        {
            // Needs only a non-mobile selection; no permission is checked.
            return SelectedResult != null && !SelectedResult.IsMobileDevice;
        }

        private void AssignTransferLocation()
        {
            if (!CanAssignTransferLocation())
                return;

            // Passes both the row id and WorkstationName as query parameters to the transfer
            // assignment popup.
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("WorkstationName", SelectedResult.WorkstationName);
            NavigateToView(RegionNames.PopupRegion, "TransferWorkstationAssignAddEditView", query);
        }

        private bool CanAssignHospital()
        {
            // Besides a non-mobile row, requires the EditBookingEntries_SuppressStockAlerts
            // permission.
            return SelectedResult != null && !SelectedResult.IsMobileDevice && 
                AuthorizationService.HasPermission(PermissionEnum.EditBookingEntries_SuppressStockAlerts);
        }

        private void AssignHospital()
        {
            if (!CanAssignHospital())
                return;

            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("WorkstationName", SelectedResult.WorkstationName);
            // HospitalId is sent as text through ToString, alongside the row id and name.
            query.Add("HospitalId", SelectedResult.HospitalId.ToString());
            NavigateToView(RegionNames.PopupRegion, "BookingWorkstationAssignAddEditView", query);
        }

        private void FilterItem()
        {
            // Hands the current Filter to the popup as the navigation argument;
            // DispatchSearchRequest later reads the same Filter property.
            NavigateToView(RegionNames.PopupRegion, "WorkstationFilterView", null, Filter);
        }
        #endregion

        protected override void CreateDefaultFilter(Action<WorkstationFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        /// <summary>
        /// Always true, telling the base view model to refresh whenever navigation returns to this
        /// view.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// After the base handling, each guarded command is told to re-evaluate; a command left out
        /// here would keep its old enabled state as the selection moves. The filter and licence
        /// management commands have no guard and need no refresh.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _resetWorkstationLicenceCommand.RaiseCanExecuteChanged();
            _clearModuleCommand.RaiseCanExecuteChanged();
            _clearLoginCommand.RaiseCanExecuteChanged();
            _assignTransferLocationCommand.RaiseCanExecuteChanged();
            _assignHospitalCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Wraps the current Filter in a SearchWorkstationRequest; the base-supplied callback takes
        /// the WorkstationSearchResponse as a SearchEntityResponse of headers.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<WorkstationHeaderDTO>> callback)
        {
            var request = new SearchWorkstationRequest()
            {
                EntityFilter = Filter
            };
            DataService.DispatchRequest<SearchWorkstationRequest, WorkstationSearchResponse>(request, callback);
        }

        protected override string DeactivateConfirmMessage
        {
            get { return "Are you sure you wish to remove the selected workstation?"; }
        }

        /// <summary>
        /// Shields the client's own workstation by comparing names, whereas ClearModule and
        /// ClearLogin compare ids; the row must also be active and not a mobile device.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null && 
                SelectedResult.IsActive &&
                !SelectedResult.IsMobileDevice && 
                SelectedResult.WorkstationName != AuthorizationService.WorkstationName;
        }

        protected override void RaiseDeactivateConfirmation(Action<bool> callback)
        {
            base.RaiseDeactivateConfirmation(callback);
        }

        /// <summary>
        /// Sends the selected id in a RemoveWorkstationRequest and hands the empty response to
        /// OnDispatchedDeactivateRequest for the base class to finish the flow.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {

            var request = new RemoveWorkstationRequest()
            {
                EntityId = SelectedResult.Id
            };
            DataService.DispatchRequest<RemoveWorkstationRequest, EmptyResponse>(request, response =>
            {
                OnDispatchedDeactivateRequest(response);
            });
        }

        /// <summary>
        /// Only inactive, non-mobile rows qualify, with no check against this client's own
        /// workstation.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive && !SelectedResult.IsMobileDevice;
        }

        /// <summary>
        /// Sends the selected id in a RecoverWorkstationRequest and forwards the response to the
        /// callback the base class supplied.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            var request = new RecoverWorkstationRequest()
            {
                EntityId = SelectedResult.Id
            };
            DataService.DispatchRequest<RecoverWorkstationRequest, EmptyResponse>(request, response =>
            {
                callback.Invoke(response);
            });
        }
    }
}
