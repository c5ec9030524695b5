/*
 * Produces the "Despatch - Total Cost By Location" report. Navigating to the view creates the
 * shared title data. SetFilter opens the despatch-issue filter popup with the current Filter.
 * DispatchSearchRequest sends a search request unless that search was cancelled. BindDataSources
 * passes the results, a one-item title data list and a culture parameter to the ReportViewer.
 * BindDataSources writes into ReportCommonDataViewModel, so OnNavigatedToView must have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface for MEF composition. KeepAlive=false lets the Prism region drop
    /// this instance once it is navigated away from.
    /// </summary>
    [Export(typeof(IDespatchCostByLocationReportViewModel))]
    [RegionMemberLifetime(KeepAlive=false)]
    public sealed class DespatchCostByLocationReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchCostByLocationReportViewModel
    {
        [ImportingConstructor]
        public DespatchCostByLocationReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;
            // Created after base navigation handling. BindDataSources later sets its second title
            // line, so this object must exist before binding.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Total Cost By Location");
        }

        protected override void SetFilter()
        {
            // Reset before the popup opens so that a cancellation left over from the last popup
            // does not block the next search.
            Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "DespatchIssueReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            base.CreateDefaultFilter
               (
               filter =>
               {
                   // The defaults cover all of today, with time filtering kept separate from the
                   // date.
                   filter.DateFrom = DateTime.Today;
                   filter.IsTimeIndependentFromDate = true;
                   filter.IsTimeLinkedToDate = false;
                   // A new list holds only the user's default site, so any earlier site ids on the
                   // filter are dropped.
                   filter.ProcessingSiteIds = new List<Guid>();
                   filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                   // The caller gets the filter only after every default above is applied.
                   callback(filter);
               });

            

            

        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
        {
            // On cancel no request is sent and the callback is never called.
            if (!Filter.IsCancelSearch)
            {

                this.DataService.DispatchRequest
                    (new SearchReportDespatchIssueRequest
                    {
                        EntityFilter = Filter
                    }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // The date and time range, plus this filter's own time-linking flag, form the
            // subtitle.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo,Filter.IsTimeLinkedToDate);

            // The title data is bound as a one-row list under the "ReportData" source name.
            List<ReportCommonDataViewModel> commonDataModel = new List<ReportCommonDataViewModel>();
            commonDataModel.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", commonDataModel);

            // The "culture" report parameter takes the LocationOfIssue system setting string.
            ReportParameter culture = new ReportParameter("culture", this.SettingService.GetSystemSettingString(Common.Enums.SystemSettingEnum.LocationOfIssue));
            reportViewer.LocalReport.SetParameters(culture);
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Total Cost By Location Report"; }
        }

        public override string ReportName
        {
            get { return "DespatchCostByLocationReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Shown after base focus handling; on lost focus it is hidden before base handling, in
            // mirrored order.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
