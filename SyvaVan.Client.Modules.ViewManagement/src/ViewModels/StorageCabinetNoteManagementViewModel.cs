/*
 * Lists storage cabinet notes in a search-results view, gating add, edit and deactivate on
 * separate permissions from AuthorizationService. Each navigation captures the site location from
 * the DividePhysicalItemsBySite setting. DispatchSearchRequest forces that site and the
 * StorageCabinet note type into Filter on every search. Add and Edit open the add/edit popup, with
 * Edit passing the selected note's id. Deactivation sends RemoveMachineNoteRequest and clears the
 * lookups cache before the base class processes the response.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IStorageCabinetNoteManagementViewModel))]
    [Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    class StorageCabinetNoteManagementViewModel : SearchResultsViewModel<MachineNoteFilterDTO, MachineNoteHeaderDTO>, IStorageCabinetNoteManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        /// <summary>
        /// Holds the site used to restrict searches; it is null when sites are not divided.
        /// </summary>
        private Guid? _siteLocationId = null;

        [ImportingConstructor]
        public StorageCabinetNoteManagementViewModel() : base()
        {
            // Only the edit command's state is tied to the selection, and it is refreshed in
            // OnSelectedResultChanged.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
        }

        public override string Title
        {
            get { return "Storage Cabinet Notes"; }
        }

        public System.Windows.Input.ICommand AddCommand
        {
            get { return _addCommand; }
        }
        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddStorageCabinetNote);
        }
        private void Add()
        {
            // Guards a direct call by throwing when permission is missing.
            if (CanAdd() == false)
                throw new InvalidOperationException();

            NavigateToView("PopupRegion", "StorageCabinetNoteAddEditView");
        }

        public System.Windows.Input.ICommand EditCommand
        {
            get { return _editCommand; }
        }
        private bool CanEdit()
        {
            // An inactive note or an empty selection disables editing regardless of permission.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditStorageCabinetNote);
        }
        private void Edit()
        {
            if (CanEdit() == false)
                throw new InvalidOperationException();

            Microsoft.Practices.Prism.UriQuery uriQuery = new Microsoft.Practices.Prism.UriQuery();
            // The selected note's id goes to the popup as a string query parameter.
            uriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "StorageCabinetNoteAddEditView", uriQuery);
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.DeactivateStorageCabinetNote);
        }
        protected override void DispatchDeactivateRequest()
        {
            var request = new RemoveMachineNoteRequest();
            request.EntityId = SelectedResult.Id;
            // The response goes through a local handler so the cache is cleared before the base
            // sees it.
            DataService.DispatchRequest(request, delegate(EmptyResponse response) { OnLookupDispatchedDeactivateRequest(response); });
        }
        private void OnLookupDispatchedDeactivateRequest(Common.Responses.EmptyResponse response)
        {
            // Invalidates the lookups cache before the base deactivate handling runs.
            DataService.Invalidate("LookupsClient");
            base.OnDispatchedDeactivateRequest(response);
        }

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            // Re-read on every navigation and assigned before the base call, so any search the
            // base starts already uses the current site.
            if (SettingService.GetSystemSettingBoolean(SystemSettingEnum.DividePhysicalItemsBySite))
                _siteLocationId = AuthorizationService.DefaultSiteLocationId;
            else
                _siteLocationId = null;

            base.OnNavigatedToView(navigationContext, callback);
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Selection changes alter CanEdit, so the command's availability is re-queried.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SyvaVan.Common.Responses.SearchEntityResponse<MachineNoteHeaderDTO>> callback)
        {
            // Both values replace whatever the filter held; for example, with the setting off,
            // SiteLocationId becomes null on every search.
            this.Filter.MachineNoteType = MachineNoteTypeEnum.StorageCabinet;
            this.Filter.SiteLocationId = _siteLocationId;

            var request = new SearchMachineNoteRequest();
            request.EntityFilter = this.Filter;
            // The specific response type is passed on to the callback, which accepts the general
            // search response.
            DataService.DispatchRequest<SearchMachineNoteRequest, SearchMachineNoteResponse>(request, delegate(SearchMachineNoteResponse response) { callback(response); });
        }
    }
}
