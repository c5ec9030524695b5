/*
 * Drives a report of how long transferred items take to turn around, from filter setup through
 * search to binding the report viewer. Navigation creates the ReportCommonDataViewModel that later
 * holds the averages and title lines. SetFilter clears the cancel flag and opens a filter popup,
 * CreateDefaultFilter seeds the receive date and the default site, and DispatchSearchRequest sends
 * the filter to the data service unless the search was cancelled. BindDataSources then gives the
 * viewer the results and a one-item list holding the common data.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// MEF exports the class under its interface, and KeepAlive false lets Prism remove the
    /// instance from its region once it is deactivated.
    /// </summary>
    [Export(typeof(IPackTransferDurationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackTransferDurationReportViewModel :
        ReportSearchResultsViewModel<ReportPackDurationFilterDTO, ReportPackDurationDTO>,
        IPackTransferDurationReportViewModel
    {
        [ImportingConstructor]
        public PackTransferDurationReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // This runs after the base navigation, so the object BindDataSources fills with
            // summary values is replaced on every visit.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Transfer Item Turn Around Times");
        }

        protected override void SetFilter()
        {
            // The flag is cleared before the popup opens, so a search runs unless it is set to
            // true again before DispatchSearchRequest.
            this.Filter.IsCancelSearch = false;
            base.NavigateToView("PopupRegion", "PackTransferDurationReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackDurationFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                filter =>
                {
                    // The receive date lower bound defaults to the start of today before the
                    // caller gets the filter.
                    filter.EndDateFrom = DateTime.Today; 
                    callback(filter);
                });

            // Any existing site list is replaced with a single entry, the user's default site.
            Filter.ProcessingSiteIds = new System.Collections.Generic.List<Guid>();
            Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackDurationDTO>> callback)
        {
            // A cancelled search returns without invoking the callback, so no response reaches the
            // caller.
            if (this.Filter.IsCancelSearch)
            {
                return;
            }

            // The cast relies on Action's contravariance and needs ReportPackDurationResponse to
            // be a SearchEntityResponse of ReportPackDurationDTO.
            this.DataService.DispatchRequest<SearchReportPackTransferDurationRequest, ReportPackDurationResponse>(new SearchReportPackTransferDurationRequest { EntityFilter = this.Filter }, (Action<ReportPackDurationResponse>)callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            this.BindDataSource(reportViewer, "Packs", Results);

            // These are reset first so that summary values from an earlier binding don't remain.
            ReportCommonDataViewModel.StringOne = string.Empty;
            ReportCommonDataViewModel.StringTwo = string.Empty;
            ReportCommonDataViewModel.QuantityOne = 0;

            // Average throws on an empty sequence, so both averages are computed only when results
            // exist; otherwise they stay cleared.
            if (Results.Any())
            {
                // Duration is read as minutes, and Average returns a fractional count of minutes.
                TimeSpan avg = TimeSpan.FromMinutes(Results.Average(x => x.Duration));
                //Round up when more than 30 seconds are left
                if (avg.Seconds > 30)
                {
                    // Example: 90.6 minutes is 1 h 30 m 36 s; 36 > 30, so adding 30 s gives 1 h 31
                    // m 6 s, shown as 31 minutes. Exactly 30 seconds is not rounded, and fractions
                    // of a second are ignored because Seconds is a whole-number part.
                    avg = avg.Add(new TimeSpan(0, 0, 30));
                }

                // Whole days are folded into the hour count, so 1 day 2 h 5 m shows as "26 h  5
                // m".
                ReportCommonDataViewModel.StringOne = ((avg.Days * 24) + avg.Hours).ToString();
                ReportCommonDataViewModel.StringOne += " h  ";
                ReportCommonDataViewModel.StringOne += avg.Minutes.ToString();
                ReportCommonDataViewModel.StringOne += " m";

                // Only packs with WasLocked false count toward the second average; if none
                // qualify, StringTwo and QuantityOne stay cleared.
                var noLocking = Results.Where(x => x.WasLocked == false).ToList();
                if (noLocking.Any())
                {
                    // QuantityOne counts only the packs that were never locked.
                    ReportCommonDataViewModel.QuantityOne = noLocking.Count;
                    avg = TimeSpan.FromMinutes(noLocking.Average(x => x.Duration));
                    //Round up when more than 30 seconds are left
                    if (avg.Seconds > 30)
                    {
                        avg = avg.Add(new TimeSpan(0, 0, 30));
                    }

                    ReportCommonDataViewModel.StringTwo = ((avg.Days * 24) + avg.Hours).ToString();
                    ReportCommonDataViewModel.StringTwo += " h  ";
                    ReportCommonDataViewModel.StringTwo += avg.Minutes.ToString();
                    ReportCommonDataViewModel.StringTwo += " m";
                }
            }

            // Any part that produces an empty string is left out of the second title line.
            string startDateRangeStr = ReportCommonDataViewModel.SetDateTimeTitle(Filter.StartDateFrom, Filter.StartDateTo, Filter.StartTimeFrom, Filter.StartTimeTo, false);
            string endDateRangeStr = ReportCommonDataViewModel.SetDateTimeTitle(Filter.EndDateFrom, Filter.EndDateTo, Filter.EndTimeFrom, Filter.EndTimeTo, false);

            ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;

            if (!string.IsNullOrEmpty(startDateRangeStr))
            {
                // The start range is labelled "Return" and the end range "Received". When both are
                // present they go on separate lines, and otherwise only the one present is shown.
                ReportCommonDataViewModel.ReportTitleLine2 += "Return " + startDateRangeStr;
            }
            if (!string.IsNullOrEmpty(endDateRangeStr))
            {
                if (!string.IsNullOrEmpty(startDateRangeStr))
                {
                    ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
                }
                ReportCommonDataViewModel.ReportTitleLine2 += "Received " + endDateRangeStr;
            }

            // The viewer takes a collection for each data source, so the single common-data object
            // is wrapped in a one-item list.
            System.Collections.Generic.List<ReportCommonDataViewModel> local = new System.Collections.Generic.List<ReportCommonDataViewModel>();
            local.Add(ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", local);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Transfer Item Turn Around Times Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "PackTransferDurationReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // The report is shown when the view gets focus and hidden before the base lost-focus
            // handling.
            base.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            base.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
