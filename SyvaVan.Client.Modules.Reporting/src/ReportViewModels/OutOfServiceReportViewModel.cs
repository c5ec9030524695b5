/*
 * Drives the out-of-service report by overriding hooks of ReportSearchResultsViewModel. It builds
 * a default filter, opens a filter popup, sends the search request unless the popup set the cancel
 * flag, and binds the results and a one-row summary to a ReportViewer. The summary object is
 * created on navigation and filled in BindDataSources with the filter description and the total
 * and average durations, so navigation must come before binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects;
using System.Drawing.Printing;
using System.Linq;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IOutOfServiceReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class OutOfServiceReportViewModel : ReportSearchResultsViewModel<ReportOutOfServiceFilterDTO, ReportOutOfServiceDTO>, IOutOfServiceReportViewModel
    {
        [ImportingConstructor]
        public OutOfServiceReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Out Of Service");
        }

        protected override void SetFilter()
        {
            // Clears the cancel flag before the popup opens, so a cancel from an earlier popup
            // does not stop the next search. The popup receives this Filter instance as its
            // parameter.
            this.Filter.IsCancelSearch = false;
            base.NavigateToView("PopupRegion", "OutOfServiceReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportOutOfServiceFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // Defaults the return-date start to the start of today, so by default only items
                // returned from today on are listed.
                filter.ReturnDateFrom = DateTime.Today;
                callback(filter);
            });
            // Limits the search to the user's default site location. This is set on this.Filter
            // after base.CreateDefaultFilter returns, not inside the callback.
            this.Filter.ProcessingSiteIds = new List<Guid>() { this.AuthorizationService.DefaultSiteLocationId };
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportOutOfServiceDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportOutOfServiceRequest, ReportOutOfServiceResponse>(new SearchReportOutOfServiceRequest
                {
                    EntityFilter = this.Filter
                }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Binds the results, sorted by out date, under the data source name "Results".
            this.BindDataSource(reportViewer, "Results", this.Results.OrderBy(x => x.OutDate));

            var description = String.Empty;

            // Each section is added only when at least one of its bounds is set, and dates are
            // written day-month-year.
            if (this.Filter.OutDateFrom.HasValue || this.Filter.OutDateTo.HasValue)
            {
                description += "Out Of Service";
                if (this.Filter.OutDateFrom.HasValue)
                    description += " From: " + this.Filter.OutDateFrom.Value.ToString("dd-MM-yyyy");

                if (this.Filter.OutDateTo.HasValue)
                    description += " To: " + this.Filter.OutDateTo.Value.ToString("dd-MM-yyyy");
            }

            if (this.Filter.ReturnDateFrom.HasValue || this.Filter.ReturnDateTo.HasValue)
            {
                description += "Return To Service";
                if (this.Filter.ReturnDateFrom.HasValue)
                    description += " From: " + this.Filter.ReturnDateFrom.Value.ToString("dd-MM-yyyy");

                if (this.Filter.ReturnDateTo.HasValue)
                    description += " To: " + this.Filter.ReturnDateTo.Value.ToString("dd-MM-yyyy");
            }

            this.ReportCommonDataViewModel.ReportTitleLine2 = description;

            // TimeSpan carries extra minutes into hours, so 5 hours and 130 minutes give 7 h 10 m.
            // Casting TotalHours to int keeps totals past a day in hours, for example 30 h rather
            // than 1 day 6 h.
            var time = new TimeSpan(
                this.Results.Sum(x => x.DurationHours), 
                this.Results.Sum(x => x.DurationMinutes), 
                0);

            this.ReportCommonDataViewModel.StringOne = ((int)time.TotalHours).ToString() + " h " + time.Minutes.ToString() + " m";

            // Counts only the results that have a return date, and this count is the divisor for
            // the average.
            var count = this.Results.Where(x => x.ReturnDate != null).Count();

            // Guards against dividing by zero when nothing has been returned; StringTwo is then
            // cleared.
            if (count > 0)
            {
                // Divides the total over all results by the returned count using integer division,
                // so 430 minutes over 3 returned items gives 143 minutes, shown as "2 h 23 m".
                time = new TimeSpan(0, (int)time.TotalMinutes / count, 0);
                this.ReportCommonDataViewModel.StringTwo = ((int)time.TotalHours).ToString() + " h " + time.Minutes.ToString() + " m";
            }
            else
            {
                this.ReportCommonDataViewModel.StringTwo = string.Empty;
            }
            // Wraps the summary in a one-element list and binds it under "ReportData".
            List<ReportCommonDataViewModel> listCommonData = new List<ReportCommonDataViewModel>();
            listCommonData.Add(this.ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", listCommonData);
        }

        public override String Title
        {
            get
            {
                return "Report Viewer - Out Of Service Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "OutOfServiceReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            base.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Hides the view before the base handler runs, the reverse of the order used when
            // focus is gained.
            base.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
