/*
 * Drives the Batch Issue History report: it builds a default filter for today at the user's
 * default site, opens a filter popup, sends the search unless the filter is marked cancelled, and
 * binds the results plus one header row to the report viewer. Filter is the state shared by these
 * steps. CreateDefaultFilter fills it, SetFilter hands it to the popup, DispatchSearchRequest
 * sends it, and BindDataSources reads its dates and times back for the title line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IBatchIssueReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BatchIssueReportViewModel : ReportSearchResultsViewModel<ReportBatchIssueFilterDTO, ReportBatchIssueDTO>, IBatchIssueReportViewModel
    {
        [ImportingConstructor]
        public BatchIssueReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext,callback);
            // After the base call, a fresh header model replaces any earlier one on every
            // navigation to this view.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Batch Issue History");
        }

        protected override void SetFilter()
        {
            // The cancel flag is cleared before the popup opens, so a search is sent unless the
            // flag is set again before DispatchSearchRequest runs.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "BatchIssueReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportBatchIssueFilterDTO> callback)
        {
            // The callback receives the filter with the date already set to the start of today.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Replaces any existing site list with one holding only the user's default site. This
            // acts on Filter after the base call returns, so Filter must be set by then.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportBatchIssueDTO>> callback)
        {
            // When the flag is set, no request is sent and callback is never invoked.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest<SearchReportBatchIssueRequest, ReportBatchIssueResponse>(new SearchReportBatchIssueRequest { EntityFilter = Filter }, callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // The second title line is built from the filter's date and time range, so it matches
            // the filter that was searched with.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The single header model is wrapped in a one-item list so it can be bound as its own
            // data source, separate from the Packs rows.
            var reportDataView = new List<ReportCommonDataViewModel>();
            reportDataView.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportDataView);            
        }

        public override string Title
        {
            get { return "Report Viewer - Batch Issue History Report"; }
        }

        public override string ReportName
        {
            get { return "BatchIssueReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
