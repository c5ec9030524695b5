/*
 * Search screen for washer machine notes built on SearchResultsViewModel. Every search is fixed to
 * washer notes and to the site location captured on navigation, which is the user's default site
 * when restrict-to-site is enabled. Add and edit open the same add-edit popup, the latter with the
 * selected note's id. Each command is gated by its washer-note permission, and edit and deactivate
 * also require an active selected note. After a deactivation the LookupsClient cache is
 * invalidated before the base completion handling runs.
 */
using System;
using System.ComponentModel.Composition;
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
    [Export(typeof(IWasherNoteManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherNoteManagementViewModel : SearchResultsViewModel<MachineNoteFilterDTO, MachineNoteHeaderDTO>, IWasherNoteManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        /// <summary>
        /// Set on each navigation and copied into every search filter; it is null when the
        /// restrict-to-site setting is off.
        /// </summary>
        private Guid? _siteLocationId;

        [ImportingConstructor]
        public WasherNoteManagementViewModel()
        {
            // Only the edit command is refreshed when the selection changes, since CanAdd depends
            // on permission alone and not on the selection.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
        }
        
        public override string Title
        {
            get { return "Washer Notes"; }
        }

        #region Add Command

        public System.Windows.Input.ICommand AddCommand
        {
            get { return _addCommand; }
        }

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AllowAddWasherNotes);
        }

        private void Add()
        {
            // Add and Edit re-check their conditions and throw, so executing the command directly
            // without its CanExecute check cannot open the popup.
            if (!CanAdd())
                throw new InvalidOperationException();

            NavigateToView("PopupRegion", "WasherNoteAddEditView");
        }

        #endregion

        #region Edit Command

        public System.Windows.Input.ICommand EditCommand
        {
            get { return _editCommand; }
        }

        private bool CanEdit()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.AllowUpdateWasherNotes);
        }

        private void Edit()
        {
            if (!CanEdit())
                throw new InvalidOperationException();

            // Only the id is passed; the add-edit view model loads the note itself from this id,
            // while Add passes no query.
            var query = new UriQuery {{"id", SelectedResult.Id.ToString()}};

            NavigateToView("PopupRegion", "WasherNoteAddEditView", query);
        }

        #endregion

        #region Deactivate Command

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.AllowRemoveWasherNotes);
        }

        protected override void DispatchDeactivateRequest()
        {
            var request = new RemoveMachineNoteRequest
            {
                EntityId = SelectedResult.Id
            };

            DataService.DispatchRequest(request, (EmptyResponse response) => { OnLookupDispatchedDeactivateRequest(response); });
                
        }

        private void OnLookupDispatchedDeactivateRequest(EmptyResponse response)
        {
            //Invalidate lookups after deactivating
            DataService.Invalidate("LookupsClient");

            OnDispatchedDeactivateRequest(response);
        }

        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Computed before the base navigation call so the site filter is already set for any
            // search that call starts; it is re-read on each navigation.
            _siteLocationId = SettingService.GetSystemSettingBoolean(SystemSettingEnum.EnableWasherRestrictToSite) ? AuthorizationService.DefaultSiteLocationId : (Guid?)null;
            
            base.OnNavigatedToView(navigationContext, callback);
        }
        
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Edit availability depends on the selected note and whether it is active, so its
            // CanExecute must be re-evaluated on every selection change.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<MachineNoteHeaderDTO>> callback)
        {
            // Both filter fields are overwritten on every search, so any note type or site value
            // set on the filter elsewhere is replaced here.
            Filter.MachineNoteType = MachineNoteTypeEnum.Washer;

            Filter.SiteLocationId = _siteLocationId;

            var request = new SearchMachineNoteRequest
            {
                EntityFilter = Filter
            };

            DataService.DispatchRequest(request, (SearchMachineNoteResponse response) => callback(response));
        }

        #endregion
    }
}
