/*
 * Search and list screen for instrument banding settings. The default filter is limited to the
 * user's default site location. The Add and Edit commands open the add/edit popup, and Edit passes
 * the selected row's Id as the "id" query value. Adding, editing and deactivating all require the
 * SaveReportInstrumentBanding permission. Edit and deactivate also need a selected row that is
 * still active. Deactivation sends a remove request for the selected row. Results refresh when the
 * user navigates back to this view.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Requests;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportingInstrumentBandingManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ReportingInstrumentBandingManagementViewModel : SearchResultsViewModel<InstrumentBandingSettingFilterDTO, InstrumentBandingSettingHeaderDTO>, IReportingInstrumentBandingManagementViewModel
    {
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;

        [ImportingConstructor]
        public ReportingInstrumentBandingManagementViewModel()
        {
            // Each command pairs its action with a Can… predicate, so buttons bound to them enable
            // or disable automatically.
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        public override string Title
        {
            get { return "Report Instrument Banding Management"; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.SaveReportInstrumentBanding);
        }

        private void AddItem()
        {
            // Throws if the action is invoked while the permission is missing, so it cannot run
            // outside the command's CanExecute check.
            if (!CanAddItem())
                throw new InvalidOperationException();

            // No query is passed, which is how this call differs from EditItem, where the selected
            // row's "id" is supplied.
            NavigateToView("PopupRegion", "ReportingInstrumentBandingAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            // Inactive rows cannot be edited. A null selection returns false before IsActive is
            // read, so no null dereference occurs.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.SaveReportInstrumentBanding);
        }

        private void EditItem()
        {
            if (!CanEditItem())
                throw new InvalidOperationException();

            // The Guid is sent as its string form under the key "id", so the add/edit view
            // receives the record to load.
            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "ReportingInstrumentBandingAddEditView", query, null);
        }

        /// <summary>
        /// Returning true asks the base class to search again when the user comes back to this
        /// view, so changes saved in the popup can appear in the list.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Only the edit command depends on the selection, so only its CanExecute is re-raised
            // here. The add command depends on permission alone.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<InstrumentBandingSettingHeaderDTO>> callback)
        {
            // The typed search response is passed on as the generic SearchEntityResponse that the
            // base class expects.
            DataService.DispatchRequest(new SearchInstrumentBandingRequest() { EntityFilter = Filter }, (ReportInstrumentBandingSearchResponse response) => callback(response));
        }

        protected override bool CanDeactivate()
        {
            // Uses the same rule as CanEditItem: a selected row that is still active, plus the
            // save permission.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.SaveReportInstrumentBanding);
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest(new RemoveInstrumentBandingRequest() { EntityId = SelectedResult.Id }, (EmptyResponse response) => OnDispatchedDeactivateRequest(response));
        }

        protected override void CreateDefaultFilter(Action<InstrumentBandingSettingFilterDTO> callback)
        {
            // The base class builds the filter first. The site location is set before the caller's
            // callback runs, so the first search is already limited to the default site.
            base.CreateDefaultFilter(
                filter =>
                {
                    filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                    callback(filter);
                });
        }
    }
}
