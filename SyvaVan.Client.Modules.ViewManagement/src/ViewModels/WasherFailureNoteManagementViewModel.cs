/*
 * Lists washer failure notes and offers add, edit and deactivate commands, each gated by a
 * permission check. Every search forces the washer failure note type and a site location fixed at
 * navigation time, overwriting those fields of the filter. Add and edit open the same popup, with
 * edit passing the selected note's id in the query. Deactivation sends a remove request and
 * invalidates the lookup data before the base handling runs, and selection changes refresh the
 * edit command's enabled state.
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
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IWasherFailureNoteManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherFailureNoteManagementViewModel : SearchResultsViewModel<MachineNoteFilterDTO,
        MachineNoteHeaderDTO>, IWasherFailureNoteManagementViewModel
    {
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        /// <summary>
        /// Set on each navigation: the user's default site when site-specific failure notes are
        /// enabled, otherwise null, and copied into the filter on every search.
        /// </summary>
        private Guid? _siteLocationId;

        [ImportingConstructor]
        public WasherFailureNoteManagementViewModel()
        {
            // Add's enabled state depends only on permission, so it is not refreshed on selection
            // changes as edit's is.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
        }

        public override string Title => "Washer Failure Notes";

        #region New Command

        public ICommand AddCommand => _addCommand;

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.WasherFailureNoteAdd);
        }

        private void Add()
        {
            // Checked again inside the action so a call that bypasses the command's CanExecute
            // throws instead of opening the popup.
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "WasherFailureNoteAddEditView");
        }

        #endregion

        #region Edit Command

        public ICommand EditCommand => _editCommand;

        private bool CanEdit()
        {
            // Inactive notes cannot be edited, just as they cannot be deactivated below.
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.WasherFailureNoteEdit);
        }

        private void Edit()
        {
            if (!CanEdit()) throw new InvalidOperationException();

            // The selected note's Id is passed as the query's id value; Add opens the same view
            // with no query.
            var uriQuery = new UriQuery {{"id", SelectedResult.Id.ToString()}};

            NavigateToView("PopupRegion", "WasherFailureNoteAddEditView", uriQuery);
        }

        #endregion

        #region Deactivate Command

        protected override bool CanDeactivate()
        {
            return SelectedResult != null
                   && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.WasherFailureNoteRemove);
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest<RemoveMachineNoteRequest, EmptyResponse>(
                new RemoveMachineNoteRequest { EntityId = SelectedResult.Id },
                response => { OnLookupDispatchedDeactivateRequest(response); });
        }

        private void OnLookupDispatchedDeactivateRequest(EmptyResponse response)
        {
            // Removing a note changes what the note lookups hold, so the LookupsClient data is
            // invalidated before the response goes to the base deactivation handling.
            DataService.Invalidate("LookupsClient");
            OnDispatchedDeactivateRequest(response);
        }

        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // For example, with the setting on, searches are limited to the user's default site;
            // with it off the site field is null.
            if (SettingService.GetSystemSettingBoolean(SystemSettingEnum.SiteSpecificGenericFailureNotesEnabled))
                _siteLocationId = AuthorizationService.DefaultSiteLocationId;
            else _siteLocationId = null;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // CanEdit reads SelectedResult, so the edit button's state must be re-evaluated on
            // every selection change.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<MachineNoteHeaderDTO>> callback)
        {
            // Both fields are overwritten on every search, so whatever the filter held for type or
            // site is replaced before the request is sent.
            Filter.MachineNoteType = MachineNoteTypeEnum.WasherFailureNote;

            Filter.SiteLocationId = _siteLocationId;
            DataService.DispatchRequest<SearchMachineNoteRequest, SearchMachineNoteResponse>(
                new SearchMachineNoteRequest { EntityFilter = Filter },
                response => { callback(response); });
        }
    }
}
