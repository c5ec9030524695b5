/*
 * Drives the autoclave status report. It builds a default filter limited to the user's default
 * site and starting today, and opens a popup filter view. It sends the search unless the filter is
 * marked cancelled, then binds the results and a summary object to the report viewer. The summary
 * object is created on navigation and receives the total duration and date-time title during
 * binding, so OnNavigatedToView must run before BindDataSources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;

using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface, and KeepAlive false lets the region drop this view model when
    /// it is navigated away from.
    /// </summary>
    [Export(typeof(IAutoclaveStatusReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AutoclaveStatusReportViewModel : ReportSearchResultsViewModel<ReportAutoclaveStatusFilterDTO, ReportAutoclaveStatusDTO>, IAutoclaveStatusReportViewModel
    {
        #region Fields
        //----------------------
        #endregion
        #region Constructors
        //----------------------

        [ImportingConstructor]
        public AutoclaveStatusReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        //----------------------
        #endregion
        #region Properties
        //----------------------
        public override string Title
        {
            get
            {
                return "Report Viewer - Autoclave - Autoclave Status Report";
            }
        }
        public override string ReportName
        {
            get
            {
                return "AutoclaveStatusReport";
            }
        }
        //----------------------
        #endregion
        #region Methods
        //----------------------

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Created after the base navigation handling and replaces any earlier instance;
            // BindDataSources writes its summary fields onto this object.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Autoclave - Autoclave Status");
        }

        protected override void SetFilter()
        {
            //  Set cancel search off
            Filter.IsCancelSearch = false;

            // The popup receives this same Filter instance with IsCancelSearch already cleared, so
            // an earlier cancellation does not suppress the next search.
            NavigateToView("PopupRegion", "AutoclaveStatusReportFilterView", null, Filter);
        }

        /// <summary>
        /// The base builds the filter and calls back with it; the date defaults to the start of
        /// today before the caller receives it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportAutoclaveStatusFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportAutoclaveStatusFilterDTO filter) =>
            {
                filter.DateFrom = DateTime.Today;
                callback.Invoke(filter);
            });

            // Replaces any existing site list with one that holds only the user's default site
            // location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportAutoclaveStatusDTO>> callback)
        {
            // When the filter is marked cancelled, no request is sent and the callback is never
            // invoked.
            if(!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportAutoclaveStatusRequest, ReportAutoclaveStatusResponse>(new SearchReportAutoclaveStatusRequest() { EntityFilter = Filter }, (response) =>
                {
                    callback.Invoke(response);
                });
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Autoclaves", this.Results);

            // Hours and minutes are summed separately and then combined; for example, an hour
            // total of 3 and a minute total of 90 give 4.5 hours, shown as "4h 30m".
            var totalHoursTime = TimeSpan.FromHours(Results.Sum(x => x.DurationHours));
            var totalMinutesTime = TimeSpan.FromMinutes(Results.Sum(x => x.DurationMinutes));

            var totalHoursAndMinutesTime = totalHoursTime.Add(totalMinutesTime);

            // The int cast truncates TotalHours instead of rolling over into days, so 26.5 hours
            // prints "26h 30m", while Minutes stays between 0 and 59.
            ReportCommonDataViewModel.StringOne = ((int)totalHoursAndMinutesTime.TotalHours).ToString() + "h " + totalHoursAndMinutesTime.Minutes.ToString() + "m";

            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);


            var dataList = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            // The single summary object is bound as a one-item list under "ReportData", alongside
            // the result rows bound as "Autoclaves".
            BindDataSource(reportViewer, "ReportData", dataList);

        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is switched on after the base focus handling, but switched off before the
        /// base lost-focus handling.
        /// </summary>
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
        //----------------------
        #endregion
    }
}
