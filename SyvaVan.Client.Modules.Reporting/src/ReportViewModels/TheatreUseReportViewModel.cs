/*
 * Shows the theatre use report. Navigation supplies the report name, which the ReportName property
 * then returns. The default filter starts from today at the user's default site. SetFilter opens
 * the filter popup with the Filter, and the search request is skipped while the filter is marked
 * cancelled. BindDataSources binds the results as Packs, together with a header whose second title
 * line is built from the filter's date and time range.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Text;
    using Microsoft.Practices.Prism.Regions;
    using Infrastructure.Services;
    using Common.Requests.Report;
    using Common.Responses;
    using Common.Responses.Report;
    using Common.TransferObjects.Report;
    using Infrastructure.ViewModels;
    using Infrastructure.ViewModels.ReportData;

    using Microsoft.Reporting.WinForms;

    [Export(typeof(ITheatreUseReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreUseReportViewModel : ReportSearchResultsViewModel<ReportTheatreUseFilterDTO, ReportTheatreUseDTO>, ITheatreUseReportViewModel
    {
        /// <summary>
        /// Set from the navigation context's ReportName value in OnNavigatedToView; null until that
        /// runs.
        /// </summary>
        private string _reportName;

        /// <summary>
        /// Default constructor
        /// </summary>
        [ImportingConstructor]
        public TheatreUseReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The report shown is whichever name the navigation passes in, read before the base
            // navigation handler runs.
            _reportName = base.GetValueFromContext("ReportName");

            base.OnNavigatedToView(navigationContext, callback);

            // Assign header information
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre - Theatre Use");
        }

        /// <summary>
        /// Send a request to display the filter
        /// </summary>
        protected override void SetFilter()
        {
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "TheatreUseReportFilterView", null, this.Filter);
        }

        /// <summary>
        /// Create and default the filter
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportTheatreUseFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                delegate(ReportTheatreUseFilterDTO filter)
                {
                    // Only DateFrom is defaulted here; DateTo and the time fields keep whatever
                    // the base default gave them.
                    filter.DateFrom = DateTime.Today;

                    // The site list is replaced with a new list holding only the user's default
                    // site.
                    filter.ProcessingSiteIds = new List<Guid>();
                    filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

                    callback(filter);
                });
        }

        /// <summary>
        /// Dispatch the search request.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatreUseDTO>> callback)
        {
            // Skipped while the filter is cancelled, in which case the callback is never called.
            if (!this.Filter.IsCancelSearch)
                this.DataService.DispatchRequest(new SearchReportTheatreUseRequest { EntityFilter = this.Filter }, (Action<ReportTheatreUseResponse>)callback);
        }

        /// <summary>
        /// Build the message shown when the estimated number of records exceeds the maximum
        /// </summary>
        protected override string TotalResultsMessage(int totalRecords, int maximumRecords, string displayType)
        {
            var busyMessage = new StringBuilder();

            // Example: 5000 total, 1000 maximum and displayType "displayed" give "There are an
            // estimated 5000 records for this search.", then "Only the first 1000 can be
            // displayed.", then the refine hint, each on its own line.
            busyMessage.AppendFormat("There are an estimated {0} records for this search.{2}Only the first {1} can be {3}.{2}Try refining your search criteria using the filter option", totalRecords, maximumRecords, Environment.NewLine, displayType);
            // Adds a blank line and then the note explaining why the total is only an estimate.
            busyMessage.AppendFormat("{0}{0}This is estimated as an Item can be scanned in multiple locations in the Wash Area{0}", Environment.NewLine);

            return busyMessage.ToString();
        }

        /// <summary>
        /// Bind specific data sources
        /// </summary>
        /// <param name="reportViewer">The report viewer to bind to</param>        
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Results are bound as they are, without reshaping into row view models.
            this.BindDataSource(reportViewer, "Packs", this.Results);

            // Rebuilt on every bind so the header's second line matches the filter's current dates
            // and times.
            this.ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, false);

            // The header is wrapped in a one-item list so it binds like the row data.
            List<ReportCommonDataViewModel> commonDataViewModel = new List<ReportCommonDataViewModel>();
            commonDataViewModel.Add(this.ReportCommonDataViewModel);

            this.BindDataSource(reportViewer, "ReportData", commonDataViewModel);
        }

        /// <summary>
        /// Gets the title of this view.
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Theatre - Theatre Use Report"; }
        }

        public override string ReportName
        {
            // The name captured in OnNavigatedToView.
            get { return this._reportName;}
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Show the Region
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Shown only after the base handler has run.
            SetVisibility(true);
        }

        /// <summary>
        /// Hide the Region
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Hidden before the base handler runs, the reverse of the got-focus order.
            SetVisibility(false);

            base.OnViewLostFocus();
        }
    }
}
