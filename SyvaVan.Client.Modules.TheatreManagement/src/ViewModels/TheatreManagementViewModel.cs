/*
 * Drives the theatre search-results screen. Add, edit and filter commands open popups in
 * "PopupRegion", and the base-class hooks for search, activate and deactivate send the matching
 * request for SelectedResult. Edit and deactivate require an active selected theatre, activate
 * requires an inactive one, and each also checks its own permission. Deactivation first prompts
 * the user for a reason and sends nothing unless the prompt is confirmed.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    [Export(typeof(ITheatreManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreManagementViewModel : SearchResultsViewModel<TheatreFilterDTO, TheatreHeaderDTO>, ITheatreManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;

        [ImportingConstructor]
        public TheatreManagementViewModel()
        {
            // Add depends only on permission, while Edit also depends on the current selection.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            // No CanExecute predicate is given, so filtering is always enabled.
            _filterCommand = new DelegateCommand(FilterTheatre);
        }
        
        public override string Title => "Theatre Management";
        public ICommand AddCommand => _addCommand;

        public ICommand EditCommand => _editCommand;
        
        public ICommand FilterCommand => _filterCommand;

        private void FilterTheatre()
        {
            // The current Filter is passed to the filter popup as its final argument.
            NavigateToView("PopupRegion", "TheatreFilterView", null, Filter);
        }
        
        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TheatreManagement_AddTheatre);
        }

        private void Add()
        {
            // Guards against Execute being called while CanExecute is false by throwing instead of
            // navigating.
            if (!CanAdd()) { throw new InvalidOperationException(); }
            NavigateToView("PopupRegion", "TheatreAddEditView");
        }

        private bool CanEdit()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.TheatreManagement_SaveTheatre);
        }

        private void Edit()
        {
            if (!CanEdit()) { throw new InvalidOperationException(); }
            // The edit popup receives the selected theatre's id as an "id" query parameter; Add
            // navigates with no id.
            var pars = new UriQuery();
            pars.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "TheatreAddEditView", pars);
        }

        protected override bool CanActivate()
        {
            // A theatre can be activated only if it is currently inactive, so at most one of
            // activate and deactivate is available for a selection.
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TheatreManagement_ActivateTheatre);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest<ActivateTheatreRequest, EmptyResponse>(
                new ActivateTheatreRequest{ EntityId = SelectedResult.Id }, response => callback(response));
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.TheatreManagement_DeactivateTheatre);
        }

        protected override void DispatchDeactivateRequest()
        { 
            // The prompt limits the reason to 250 characters and starts with empty text.
            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO
            {
                UserPrompt = "Please enter the reason for deactivating the Theatre",
                MaxQuickTextLength = 250,
                QuickText = string.Empty,
                DisplayTextCount =  true
            }, (confirmed, content) => 
            {
                // A cancelled prompt ends here without sending any request.
                if (confirmed)
                {
                    // SelectedResult is read when the prompt closes, not when it opened.
                    DataService.DispatchRequest<DeactivateTheatreRequest, EmptyResponse>(new DeactivateTheatreRequest{ EntityId = SelectedResult.Id,
                            DeactivationReason = content.QuickText }, response => 
                            {
                                OnDispatchedDeactivateRequest(response);
                            });
                }
            });
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Only the edit command is refreshed here, because CanEdit reads SelectedResult and
            // CanAdd does not.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreHeaderDTO>> callback)
        {
            // The current Filter goes into the search request, and the typed response is passed on
            // to the base callback.
            DataService.DispatchRequest<SearchTheatreRequest, TheatreSearchResponse>
                (new SearchTheatreRequest { EntityFilter = Filter }, response => callback(response));
        }
    }
}
