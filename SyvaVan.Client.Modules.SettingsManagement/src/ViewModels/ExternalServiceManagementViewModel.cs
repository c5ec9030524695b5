/*
 * Lists external services, inactive ones included, and drives add, edit, refresh, activate and
 * deactivate through the base search view model. Add and Edit collect the site locations of active
 * services in the current Results and pass them as region context to the add/edit popup, which
 * excludes them from selection. Edit also passes the selected service's id in the query and leaves
 * that service's own sites out of the collected list. Commands are enabled by permission plus the
 * state of the selected row, and Edit's availability is requeried whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IExternalServiceManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ExternalServiceManagementViewModel :
        SearchResultsViewModel<ExternalServiceFilterDTO, ExternalServiceHeaderDTO>,
        IExternalServiceManagementViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public ExternalServiceManagementViewModel()
        {
            // Add and Edit carry CanExecute predicates; Refresh has none and is always enabled.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _refreshCommand = new DelegateCommand(Refresh);
        }

        #endregion Constructor

        #region Commands

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        #endregion Commands

        #region Properties

        public override string Title
        {
            get { return "External Service Management"; }
        }

        #endregion Properties

        #region Command Logic

        private DelegateCommand _addCommand;

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddExternalService);
        }

        private void Add()
        {
            // Add re-checks its own predicate and throws InvalidOperationException when the
            // permission is missing.
            if (!CanAdd())
            {
                throw new System.InvalidOperationException();
            }

            List<ForeignKeyItem> existingSelectedSites = new List<ForeignKeyItem>();

            // Only active services with a site list contribute, and sites are appended as they
            // are. For example, active A with sites 1 and 2 and inactive B with site 3 give [1,
            // 2], so site 3 stays selectable.
            foreach (ExternalServiceHeaderDTO header in 
                Results.Where(x => x.IsActive && x.SiteLocations != null))
            {
                existingSelectedSites.AddRange(header.SiteLocations);
            }

            // No query is passed, so no id reaches the add/edit view; the collected sites go as
            // its region context.
            NavigateToView("PopupRegion", "ExternalServiceAddEditView", null,
                existingSelectedSites);
        }

        private DelegateCommand _editCommand;

        private bool CanEdit()
        {
            // Only an active selection can be edited; inactive rows must be activated first.
            return SelectedResult != null && SelectedResult.IsActive && 
                AuthorizationService.HasPermission(PermissionEnum.EditExternalService);
        }

        private void Edit()
        {
            if (!CanEdit())
            {
                throw new System.InvalidOperationException();
            }

            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());

            List<ForeignKeyItem> existingSelectedSites = new List<ForeignKeyItem>();

            foreach (ExternalServiceHeaderDTO header in
                Results.Where(x => x.IsActive && x.SiteLocations != null))
            {
                // The edited service's own sites are skipped so they stay selectable in the popup.
                // With A holding 1 and 2, B holding 3 and A selected, only [3] is passed.
                if (header.Id != SelectedResult.Id)
                {
                    existingSelectedSites.AddRange(header.SiteLocations);                    
                }
            }

            NavigateToView("PopupRegion", "ExternalServiceAddEditView",
                query, existingSelectedSites);
        }

        private readonly DelegateCommand _refreshCommand;

        private void Refresh()
        {
            // Refresh simply reruns the search with the current filter.
            Search();
        }

        #endregion Command Logic

        #region SearchableViewModel

        /// <summary>
        /// Activation applies only to an inactive selection and checks the
        /// DeactivateExternalService permission, the same one CanDeactivate uses.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.DeactivateExternalService);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Sends a recover request for the selected id and forwards the response unchanged to
            // the caller's callback.
            DataService.DispatchRequest(new RecoverExternalServiceRequest()
                { EntityId = SelectedResult.Id },
                (EmptyResponse response) =>
                {
                    callback(response);
                });
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.DeactivateExternalService);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Sends a remove request for the selected id and hands the response to
            // OnDispatchedDeactivateRequest.
            DataService.DispatchRequest(new RemoveExternalServiceRequest()
                { EntityId = SelectedResult.Id },
                (EmptyResponse response) =>
                {
                    OnDispatchedDeactivateRequest(response);
                });
        }

        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<ExternalServiceHeaderDTO>> callback)
        {
            // The filter is forced to include inactive services on every search, whatever it held
            // before, so inactive rows are listed and can be activated.
            Filter.IncludeInactive = true; // always include inactive services

            DataService.DispatchRequest(new SearchExternalServiceRequest()
                { EntityFilter = Filter },
                (ExternalServiceSearchResponse response) =>
                {
                    callback(response);
                });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit's availability depends on the selected row, so it must be requeried on every
            // selection change; Add depends only on permission.
            _editCommand.RaiseCanExecuteChanged();
        }

        #endregion SearchableViewModel
    }
}
