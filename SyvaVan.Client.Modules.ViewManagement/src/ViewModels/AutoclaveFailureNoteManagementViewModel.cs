using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The ViewModel for the Autoclave Failure Note Management View
    /// </summary>
    [Export(typeof(IAutoclaveFailureNoteManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveFailureNoteManagementViewModel : SearchResultsViewModel<MachineNoteFilterDTO, MachineNoteHeaderDTO>, IAutoclaveFailureNoteManagementViewModel
    {
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        /// <summary>
        /// Null means the search is not limited to a site. It is set on each navigation from the
        /// system setting.
        /// </summary>
        private Guid? _siteLocationId;

        /// <summary>
        /// Initializes a new instance of the AutoclaveFailureNoteManagementViewModel class.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveFailureNoteManagementViewModel()
        {
            // Only the edit command's CanExecute is refreshed when the selection changes. Add
            // depends only on the permission, so it is never refreshed after construction.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
        }

        /// <summary>
        /// Gets the translated title of the ViewModel. Used as the View header.
        /// </summary>
        public override string Title
        {
            get { return "Autoclave Failure Notes"; }
        }

        /// <summary>
        /// Gets the add command
        /// </summary>
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        /// Checks whether the user has the permission to add the record
        /// </summary>
        /// <returns>Returns a boolean indicating if the user has the necessary permissions to add the record</returns>
        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddAutoclaveFailureNote);
        }

        /// <summary>
        /// Brings in the AutoclaveFailureNoteAddEdit Window so the user can enter the details to add a new record
        /// </summary>
        private void Add()
        {
            // This repeats the CanExecute check in case the command is invoked without it, for
            // example directly from code.
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "AutoclaveFailureNoteAddEditView", null, null);
        }

        /// <summary>
        /// Gets the edit command
        /// </summary>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// Checks whether the user has the permissions to edit the selected record. The user must have the edit permission the selected record is active.
        /// </summary>
        /// <returns>A boolean value indicating if the user has the necessary permissions to edit the selected record</returns>
        private bool CanEdit()
        {
            // Inactive notes can't be edited, so deactivated records stay read-only in the list.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditAutoclaveFailureNote);
        }

        /// <summary>
        /// Brings in the AutoclaveFailureNoteAddEdit Window passing in the selected record, so the user can modify any of the details of the record.
        /// </summary>
        private void Edit()
        {
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery();
            // The id travels as a query string. Its presence is what makes the add/edit view load
            // an existing record instead of creating a new one.
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "AutoclaveFailureNoteAddEditView", query, null);
        }

        /// <summary>
        /// Checks whether the record can be deactivated.  Determined by whether the record has been selected, is currently active and the user has the permission necessary to deactivate the note
        /// </summary>
        /// <returns>A boolean value indicating whether the record can be deactivated</returns>
        protected override bool CanDeactivate()
        {
            // A note that is already inactive can't be deactivated again.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.DeactivateAutoclaveFailureNote);
        }

        /// <summary>
        /// Dispatches the message to the client to request that the selected record be deactivated.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // The cache is cleared before the base completion handler runs, so any reload it
            // triggers reads fresh lookup data.
            DataService.DispatchRequest<RemoveMachineNoteRequest, EmptyResponse>(new RemoveMachineNoteRequest { EntityId = SelectedResult.Id }, response => OnLookupDispatchedDeactivateRequest(response));
        }

        /// <summary>
        /// Deactivates the lookup in the lookups cache
        /// </summary>
        /// <param name="response">The response</param>
        private void OnLookupDispatchedDeactivateRequest(EmptyResponse response)
        {
            // Machine notes are also served from the lookups cache, which is cleared here so other
            // screens stop offering the deactivated note.
            DataService.Invalidate("LookupsClient");
            OnDispatchedDeactivateRequest(response);
        }

        /// <summary>
        /// Restricts the search to the default site when the system setting requires it
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <param name="callback">Callback to be invoked after view is navigated to</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // With the site-management setting on, results are limited to the user's default site.
            // Otherwise all sites are searched.
            if (SettingService.GetSystemSettingBoolean(SystemSettingEnum.AdminManageMessageSite))
            {
                _siteLocationId = AuthorizationService.DefaultSiteLocationId;
            }
            else
            {
                _siteLocationId = null;
            }

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Updates CanExecute for Edit when selected record changes
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches the request to the client to get the results.
        /// </summary>
        /// <param name="callback">The method to call when the response is received</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<MachineNoteHeaderDTO>> callback)
        {
            // The type and site are forced on every search, so a filter edited elsewhere can't
            // widen the results to other note types or sites.
            Filter.MachineNoteType = MachineNoteTypeEnum.AutoclaveFailureNote;
            Filter.SiteLocationId = _siteLocationId;
            DataService.DispatchRequest<SearchMachineNoteRequest, SearchMachineNoteResponse>(new SearchMachineNoteRequest { EntityFilter = Filter }, response => callback(response));
        }
    }
}
