/*
 * Runs a wash-area department-returns-by-patient-ID report: it builds a default filter, opens a
 * popup filter view, sends the filter to the server as a search request, and binds the returned
 * rows and a single title record to a ReportViewer. The overrides share one Filter instance.
 * SetFilter clears its cancel flag before the popup, DispatchSearchRequest stops when the flag is
 * set, and BindDataSources reads the same filter's dates and times to build the report title.
 * Focus changes switch the view's visibility on and off.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using Infrastructure.ViewModels;
    using Common;
    using Common.Requests.Report;
    using Common.Responses.Report;
    using Infrastructure.Services;
    using System.ComponentModel.Composition;
    using Infrastructure.ViewModels.ReportData;
    using Common.TransferObjects;
    using Common.TransferObjects.Report;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Reporting.WinForms;
    using Common.Responses;

    /// <summary>
    /// Represents the View Model for the WashAreaReportItem
    /// </summary>
    [Export(typeof(IWashAreaReturnsPatientReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaReturnsPatientReportViewModel : ReportSearchResultsViewModel<ReportWashAreaReturnsPatientFilterDTO, ReportWashAreaReturnsPatientDTO>, IWashAreaReturnsPatientReportViewModel
    {
        #region SearchFilterViewModel Overrides

        /// <summary>
        /// Initializes the Wash Area Returns Patient Report View Model
        /// </summary>
        /// <param name="ass">Authorization service to check permissions</param>
        [ImportingConstructor]
        public WashAreaReturnsPatientReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Department Return Patient ID");
        }

         /// <summary>
        /// Handles the SelectSearchType
        /// </summary>
        protected override void SetFilter()
        {
            // Resets the cancel flag so that an earlier cancel does not block this search; the
            // filter object itself is handed to the popup, which can set the flag again.
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "WashAreaReturnsPatientReportFilterView", null, this.Filter);
        }

        /// <summary>
        /// Creates a new Filter
        /// </summary>
        /// <param name="callback">Callback</param>
        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPatientFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // DateFrom defaults to the start of today; DateTo is left as the base class
                // sets it.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
           

            // Limits the search to the user's default site as a one-element list; this runs on
            // this.Filter after the base call returns, outside the callback.
            this.Filter.ProcessingSiteIds = new List<Guid>() { this.AuthorizationService.DefaultSiteLocationId };
        }

        /// <summary>
        /// Dispatches a search request to the server
        /// </summary>
        /// <param name="callback">Callback</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaReturnsPatientDTO>> callback)
        {
            SearchReportWashAreaReturnsPatientRequest request;

            // A cancelled filter popup ends here without calling the callback, so no results are
            // delivered for this request.
            if (this.Filter.IsCancelSearch)
            {
                return;
            }

            request = new SearchReportWashAreaReturnsPatientRequest { EntityFilter = this.Filter };

            // The server response is passed straight to the callback as the search result.
            this.DataService.DispatchRequest<SearchReportWashAreaReturnsPatientRequest, ReportWashAreaReturnsPatientResponse>(request, r => callback(r));
        }

        #endregion

        #region ReportViewModel Overrides

        /// <summary>
        /// Binds datasources to the report view.
        /// </summary>
        /// <param name="reportViewer">The <code>ReportViewer</code> object to bind the data sources to</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The result rows are bound under the dataset name "Packs", which the report
            // definition must use.
            this.BindDataSource(reportViewer, "Packs", this.Results);

            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The ReportData dataset is bound from a list, so the single common-data object is
            // wrapped in a one-item list.
            var schedules = new List<ReportCommonDataViewModel>();
            schedules.Add(this.ReportCommonDataViewModel);

            this.BindDataSource(reportViewer, "ReportData", schedules);
        }

        #endregion

        #region ViewModelBase Overrides

        public override string Title
        {
            get
            {
                return "Report Viewer - Wash Area - Department Return Item Patient ID Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "WashAreaReturnsPatientReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on only after the base focus handling has run.
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Visibility is turned off before the base lost-focus handling runs, the reverse order
            // of OnViewGotFocus.
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion
    }
}
