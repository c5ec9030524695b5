/*
 * Lists production hours settings (report banding) for a search filter that defaults to the user's
 * site, and drives adding, editing and deactivating them. Add and edit both open the same add/edit
 * view in PopupRegion; edit also passes the selected record's id in the query. Edit and deactivate
 * need a selected active row plus the Manage | CSSDView permission value, while add needs only the
 * permission. The edit command is re-queried whenever the selection changes.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportingProductionHoursManagementViewModel)), RegionMemberLifetime(KeepAlive=false)]
    public class ReportingProductionHoursManagementViewModel : SearchResultsViewModel<ProductionHoursSettingFilterDTO, ProductionHoursSettingHeaderDTO>,
                                                                    IReportingProductionHoursManagementViewModel
    {
        #region Member Variables

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ReportingProductionHoursManagementViewModel()
        {
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        #endregion

        #region Public Properties

        public override string Title
        {
            get { return "Report Banding Management"; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        #endregion

        #region CanAdd

        private bool CanAddItem()
        {
            // Add depends only on the permission, not on any selection.
            return AuthorizationService.HasPermission(PermissionEnum.Manage | PermissionEnum.CSSDView);
        }

        #endregion

        #region CanEdit

        private bool CanEditItem()
        {
            // Inactive rows cannot be edited; CanDeactivate applies the same three conditions.
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.Manage | PermissionEnum.CSSDView);
        }

        #endregion

        #region AddItem

        private void AddItem()
        {
            if (!CanAddItem())
                throw new InvalidOperationException();
            NavigateToView("PopupRegion", "ReportingProductionHoursAddEditView");
        }

        #endregion

        #region EditItem

        private void EditItem()
        {
            if (!CanEditItem())
                throw new InvalidOperationException();

            var editUri = new UriQuery();
            // The selected record's id travels to the add/edit view as the id query parameter.
            editUri.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "ReportingProductionHoursAddEditView", editUri);
        }

        #endregion

        #region Event Handlers

        public override bool RefreshWhenNavigatedBackToView
        {
            // Always true for this list, so returning from the add/edit popup counts as a reason
            // to refresh the results.
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit availability depends on SelectedResult, so the command is re-queried on each
            // selection change; add does not depend on it.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ProductionHoursSettingHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchReportProductionHoursRequest, ReportProductionHoursSearchResponse>(
                new SearchReportProductionHoursRequest { EntityFilter = Filter },
                callback);
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.Manage | PermissionEnum.CSSDView);
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest<RemoveReportProductionHoursRequest, EmptyResponse>(
                new RemoveReportProductionHoursRequest { EntityId = SelectedResult.Id },
                response =>
                {
                    OnDispatchedDeactivateRequest(response);
                });
        }

        protected override void CreateDefaultFilter(Action<ProductionHoursSettingFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The base default filter is created first, then narrowed to the user's default
                // site before it is handed on.
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        #endregion
    }
}
