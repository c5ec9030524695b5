/*
 * Drives a weekly production report: it builds a default filter, lets the user edit it in a popup,
 * stretches the dates to a full Monday-to-Sunday week, requests the rows from the data service and
 * binds them with a header record to a report viewer. The default start date is the most recent
 * Sunday, which the search step moves back to the Monday that begins that week. All these steps
 * share one Filter object, so the week range is set only when a search is dispatched, and
 * BindDataSources uses whatever range the last search left there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackWeeklyProductionReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackWeeklyProductionReportViewModel : ReportSearchResultsViewModel<ReportPackWeeklyProductionFilterDTO, ReportPackWeeklyProductionDTO>, IPackWeeklyProductionReportViewModel
    {
        [ImportingConstructor]
        public PackWeeklyProductionReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Drops the time from DateFrom and steps back one day at a time to the nearest Monday on
        /// or before it, then sets DateTo to one second before the next Monday. Example: a Sunday
        /// the 14th gives Monday the 8th 00:00:00 to Sunday the 14th 23:59:59.
        /// </summary>
        void SetFilterFromAndToDate()
        {
            var filterDate = Filter.DateFrom.Date;
            var weekStart = DayOfWeek.Monday;
            while (filterDate.DayOfWeek != weekStart)
                filterDate = filterDate.AddDays(-1.0);

            Filter.DateFrom = filterDate;
            Filter.DateTo = filterDate.AddDays(7).AddSeconds(-1);
        }

        /// <summary>
        /// Uses local time; if today is Sunday, today's date at midnight is returned, otherwise the
        /// latest earlier Sunday.
        /// </summary>
        DateTime GetLastSunday()
        {
            DateTime date = DateTime.Now.Date;
            while (date.DayOfWeek != DayOfWeek.Sunday)
                date = date.AddDays(-1);

            return date;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Weekly Production");
        }

        protected override void SetFilter()
        {
            // Clearing the flag before the popup opens means an earlier cancel does not block the
            // next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackWeeklyProductionReportFilterView", null, Filter);

        }

        protected override void CreateDefaultFilter(Action<ReportPackWeeklyProductionFilterDTO> callback)
        {
            // The start date is set before the caller's callback gets the filter.
            base.CreateDefaultFilter((ReportPackWeeklyProductionFilterDTO filter) =>
            {
                filter.DateFrom = GetLastSunday();
                callback(filter);
            });
            // On multi-site setups, both site lists are replaced with new lists that hold only the
            // user's default site.
            if (AuthorizationService.IsMultiSite)
            {
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            }

        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackWeeklyProductionDTO>> callback)
        {
            // A cancelled search sends no request and never calls the callback.
            if (Filter.IsCancelSearch == false)
            {
                // Setting the dates here makes both the request and the later report title cover
                // the whole week.
                SetFilterFromAndToDate();
                DataService.DispatchRequest<SearchReportPackWeeklyProductionRequest, ReportPackWeeklyProductionResponse>(new SearchReportPackWeeklyProductionRequest { EntityFilter = Filter }, response => callback(response));
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The "Results" and "ReportData" names must match the datasets the report expects; the
            // header data is wrapped in a one-item list.
            BindDataSource(reportViewer, "Results", Results);
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo);

            List<ReportCommonDataViewModel> ReportDataSource = new List<ReportCommonDataViewModel>();
            ReportDataSource.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", ReportDataSource);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Weekly Production Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "PackWeeklyProductionReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling runs.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Visibility is turned off before the base lost-focus handling runs.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    } 
}
