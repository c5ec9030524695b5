/*
 * Drives the pack item group management screen, built on the shared search-results base, which
 * owns Filter, SelectedResult, Search and the activate/deactivate flow. Add, edit, filter and
 * import open popup views in "PopupRegion". Extract and the search, activate and deactivate
 * operations go through DataService with asynchronous callbacks. Each command's CanExecute
 * combines the current selection with AuthorizationService permissions. The matching action method
 * checks the same predicate again and throws InvalidOperationException if it no longer holds.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FilterTypeDTO = SyvaVan.Common.TransferObjects.Admin.PackItemGroupFilterDTO;
using EntityTypeDTO = SyvaVan.Common.TransferObjects.Admin.PackItemGroupDTO;
using SearchRequestType = SyvaVan.Common.Requests.Admin.SearchPackItemGroupRequest;
using SearchResponseType = SyvaVan.Common.Responses.Admin.PackItemGroupSearchResponse;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive = false, Prism removes the view from its region once it is deactivated, so
    /// returning to the screen builds a new instance.
    /// </summary>
    [Export(typeof(IPackItemGroupManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackItemGroupManagementViewModel : SearchResultsViewModel<FilterTypeDTO, EntityTypeDTO>, IPackItemGroupManagementViewModel
    {
        #region Fields
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _importDataCommand;
        private DelegateCommand _extractFileCommand;
        #endregion
        #region Constructors
        [ImportingConstructor]
        public PackItemGroupManagementViewModel()
        {
            // The commands are created once here. Only Edit is told to re-query CanExecute, in
            // OnSelectedResultChanged. The other predicates are evaluated whenever the command
            // source asks for them.
            this._addCommand = new DelegateCommand(AddSettings, CanAddSettings);
            this._editCommand = new DelegateCommand(EditSettings, CanEditSettings);
            // No predicate is given, so filtering is always enabled.
            this._filterCommand = new DelegateCommand(FilterGroup);
            this._importDataCommand = new DelegateCommand(ImportDataFile, CanImportDataFile);
            this._extractFileCommand = new DelegateCommand(ExtractFile, CanExtractFile);
        }
        #endregion

        #region IPackItemGroupManagementViewModel implementation
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand ImportDataCommand
        {
            get { return _importDataCommand; }
        }

        public ICommand ExtractFileCommand
        {
            get { return _extractFileCommand; }
        }
        #endregion

        #region INavigationAware implementation
        public override String Title
        {
            get { return "Item Grouping Management"; }
        }
        /// <summary>
        /// Depends on the admin-rights flag rather than a PermissionEnum value. Extract is the only
        /// command that uses it.
        /// </summary>
        public bool IsAdminUser
        {
            get { return this.AuthorizationService.HasCaldaLiaAdminRights; }
        }

        private Boolean CanAddSettings()
        {
            return (AuthorizationService.HasPermission(PermissionEnum.PACK_ITEM_GROUP_ADD));
        }
        private void AddSettings()
        {
            if (!CanAddSettings())
                throw new InvalidOperationException();

            this.NavigateToView("PopupRegion", "PackItemGroupAddEditView", null, null);
        }

        private bool CanEditSettings()
        {
            // Edit needs a selected, active group plus the update permission. Inactive rows must
            // be re-activated first.
            return (SelectedResult != null) && (SelectedResult.IsActive) && (AuthorizationService.HasPermission(PermissionEnum.PACK_ITEM_GROUP_UPDATE));
        }
        private void EditSettings()
        {
            if (!CanEditSettings())
                throw new InvalidOperationException();

            // The selected group's Id is passed as the "id" query parameter so the add/edit view
            // loads that group. Add passes no query at all.
            this.NavigateToView("PopupRegion", "PackItemGroupAddEditView", new UriQuery()
            {
                { "id", SelectedResult.Id.ToString()}
            }, null);
        }
        private void FilterGroup()
        {
            // The current Filter object is handed to the filter view as the navigation argument,
            // and DispatchSearchRequest later reads it.
            this.NavigateToView("PopupRegion", "PackItemGroupFilterView", null, Filter);
        }
        private bool CanImportDataFile()
        {
            return (AuthorizationService.HasPermission(PermissionEnum.PACK_ITEM_GROUP_ADD));
        }
        private void ImportDataFile()
        {
            if (!CanImportDataFile())
                throw new InvalidOperationException();
            // The subscription is made before the import popup opens, so a PackItemGroupImportDTO
            // published through the event aggregator leads to OnDataImported.
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemGroupImportDTO>>().Subscribe(OnDataImported);
            this.NavigateToView("PopupRegion", "PackItemGroupImportView", null, null);
        }

        private void OnDataImported(PackItemGroupImportDTO data)
        {
            // A null payload leaves the results unchanged. Any non-null payload re-runs the search
            // with the current filter.
            if (data != null)
                Search();
        }
        private bool CanExtractFile()
        {
            return IsAdminUser;
        }
        private void ExtractFile()
        {
            if (!CanExtractFile())
                throw new InvalidOperationException();
            // The request carries no parameters, and its response is empty. When the callback
            // arrives, the only feedback is a notification saying the extract completed.
            this.DataService.DispatchRequest<PackItemGroupExtractRequest, EmptyResponse>(new PackItemGroupExtractRequest(), (response) => OnExtractFileCompleted(response));
        }
        protected void OnExtractFileCompleted(EmptyResponse response)
        {
            this.RaiseNotificationRequest("Extract File", "Extract File Completed");
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        #region SearchResultsViewModel implementation
        /// <summary>
        /// The base class runs first, then Edit re-checks CanExecute because CanEditSettings
        /// depends on SelectedResult.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Each search sends the Filter as it stands at call time and hands the typed search
        /// response straight to the base class's callback.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<EntityTypeDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchRequestType, SearchResponseType>(new SearchRequestType()
            {
                EntityFilter = Filter
            },
            (response) => callback(response));
        }

        /// <summary>
        /// Deactivate and Activate are mutually exclusive through SelectedResult.IsActive. Both
        /// require the PACK_ITEM_GROUP_DELETE permission.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return (SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.PACK_ITEM_GROUP_DELETE));
        }

        protected override void DispatchDeactivateRequest()
        {
            // Unlike activation, deactivation completes through OnDispatchedDeactivateRequest
            // rather than a callback supplied by the caller.
            this.DataService.DispatchRequest<RemovePackItemGroupReasonRequest, EmptyResponse>(new RemovePackItemGroupReasonRequest()
            {
                EntityId = this.SelectedResult.Id
            }, (response) => OnDispatchedDeactivateRequest(response));
        }

        protected override bool CanActivate()
        {
            return (SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.PACK_ITEM_GROUP_DELETE));
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            this.DataService.DispatchRequest<RecoverPackItemGroupRequest, EmptyResponse>(new RecoverPackItemGroupRequest()
            {
                EntityId = this.SelectedResult.Id
            }, (response) => callback(response));
        }
        #endregion
        
    }
}
