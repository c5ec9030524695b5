/*
 * Runs the SLA compliance report: it sets up a default filter, opens a popup filter view, sends
 * the search unless the filter was cancelled, and binds the results plus one summary record to a
 * ReportViewer. OnNavigatedToView creates the shared ReportCommonDataViewModel, which
 * BindDataSources later fills with counts, an average duration, legend text and a date-range
 * title. The data sources "Packs" and "ReportData" are bound by name. Focus changes switch the
 * view's visibility on and off.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes this instance from its region when it is navigated away
    /// from, so each visit gets a new view model.
    /// </summary>
    [Export(typeof(ISLAComplianceReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class SLAComplianceReportViewModel :
        ReportSearchResultsViewModel<ReportSLAComplianceFilterDTO, ReportSLAComplianceDTO>,
        ISLAComplianceReportViewModel
    {
        [ImportingConstructor]
        public SLAComplianceReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // BindDataSources writes to this object without a null check, so it must exist before
            // results are bound.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("SLA Compliance");
        }

        protected override void SetFilter()
        {
            // Clears any cancel left by an earlier popup, since DispatchSearchRequest sends
            // nothing while this flag is set.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "SLAComplianceReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportSLAComplianceFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                filter =>
                {
                    // The default filter sets only the end-date lower bound, to the start of today.
                    filter.EndDateFrom = DateTime.Today;
                    callback(filter);
                });

            // Runs after the base call returns and replaces any existing site list with one
            // holding only the user's default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<ReportSLAComplianceDTO>> callback)
        {
            // When the search was cancelled the callback is never invoked, so no result reaches
            // the caller.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportSLAComplianceRequest, ReportSLAComplianceResponse>(
                                                                                                           new SearchReportSLAComplianceRequest { EntityFilter = Filter },
                                                                                                           callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // Counts, average and legends are only set when there are rows. With an empty result
            // they are cleared.
            if (Results.Any())
            {
                // Every row is counted exactly once: compliant rows go into QuantityOne and the
                // rest into QuantityTwo.
                ReportCommonDataViewModel.QuantityOne = Results.Where(x => x.IsCompliant).Count();
                ReportCommonDataViewModel.QuantityTwo = Results.Where(x => !x.IsCompliant).Count();

                // SLADuration is read as minutes. Adding 30 seconds when the seconds exceed 30
                // rounds to the nearest minute, with exactly 30 rounding down. For example, an
                // average of 90.75 minutes is 1:30:45, becomes 1:31:15 and is shown as "1 h 31 m".
                var averageDuration = TimeSpan.FromMinutes(Results.Average(x => x.SLADuration));
                if (averageDuration.Seconds > 30)
                {
                    averageDuration = averageDuration.Add(new TimeSpan(0, 0, 30));//add 30 seconds
                }
                // Days are folded into hours, so an average of 1500 minutes shows as "25 h 0 m"
                // and not "1 h 0 m".
                ReportCommonDataViewModel.StringOne = String.Format("{0} h {1} m",
                                                                    (averageDuration.Days*24 + averageDuration.Hours).ToString(),
                                                                    (averageDuration.Minutes).ToString());


                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("Start and End Point Key");
                stringBuilder.AppendLine("Rt\t-\tSSD Returns");
                stringBuilder.AppendLine("TRt\t-\tTransfer Return To SSD");
                stringBuilder.AppendLine("MRt\t-\tMobile Route Transfer Point Pick Up");
                // The cancelled legend entry appears only when cancelled records were requested.
                if (Filter.IncludeCancelledRecords)
                {
                    stringBuilder.AppendLine("C\t-\tCancelled");
                }

                ReportCommonDataViewModel.StringTwo = stringBuilder.ToString();

                var stringBuilder2 = new StringBuilder();
                // The leading blank line matches the heading line in StringTwo, so the first
                // entries of the two legends fall on the same line count.
                stringBuilder2.AppendLine();
                stringBuilder2.AppendLine("DRe\t-\tReceived into Despatch");
                stringBuilder2.AppendLine("Dt\t-\tDespatch Trolley Load");
                stringBuilder2.AppendLine("D\t-\tDespatched");
                stringBuilder2.AppendLine("TRe\t-\tTransfer Received");
                stringBuilder2.AppendLine("MDe\t-\tMobile Route Transfer Point Delivered");

                ReportCommonDataViewModel.StringThree = stringBuilder2.ToString();
            }
            else
            {
                ReportCommonDataViewModel.QuantityOne = 0;
                ReportCommonDataViewModel.QuantityTwo = 0;
                ReportCommonDataViewModel.StringOne = string.Empty;
                ReportCommonDataViewModel.StringTwo = string.Empty;
                ReportCommonDataViewModel.StringThree = string.Empty;
            }

            // Each title is built separately for its range; an empty result means that range is
            // left out of the title.
            var startDate = ReportCommonDataViewModel.SetDateTimeTitle(Filter.StartDateFrom, Filter.StartDateTo, Filter.StartTimeFrom, Filter.StartTimeTo, false);
            var endDate = ReportCommonDataViewModel.SetDateTimeTitle(Filter.EndDateFrom, Filter.EndDateTo, Filter.EndTimeFrom, Filter.EndTimeTo, false);

            // The summary object is reused for the whole visit, so the title is cleared here to
            // stop text from earlier binds piling up.
            ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;
            if (!string.IsNullOrEmpty(startDate))
            {
                ReportCommonDataViewModel.ReportTitleLine2 += "Start " + startDate;
            }

            if (!string.IsNullOrEmpty(endDate))
            {
                // The newline is added only when both parts exist. Both give "Start …" then "End
                // …" on two lines, while only an end range gives just "End …".
                if (!string.IsNullOrEmpty(startDate))
                    ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
                ReportCommonDataViewModel.ReportTitleLine2 += "End " + endDate;
            }

            // The single summary record is wrapped in a one-item list so it can be bound as a data
            // source like the result rows.
            var reportCommonDataViewModel = new List<ReportCommonDataViewModel>();
            reportCommonDataViewModel.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModel);
        }

        public override string Title
        {
            get { return "Report Viewer - SLA Compliance Report"; }
        }

        public override string ReportName
        {
            get
            {
                return "SLAComplianceReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling, while OnViewLostFocus turns
            // it off before its base call.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
