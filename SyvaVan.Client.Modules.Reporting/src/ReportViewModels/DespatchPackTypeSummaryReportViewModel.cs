/*
 * Backs the despatch pack type summary report, which lists totals by pack type and adds up the
 * rest as "other". The default filter starts today, keeps time apart from the date, and uses the
 * user's default site as the only processing site. SetFilter opens the filter popup on that same
 * Filter. Unless the search was cancelled, DispatchSearchRequest sends it as a
 * GetReportDespatchPackTypeSummaryRequest. BindDataSources then binds the title data, keeps the
 * busiest pack type names and moves every other row's total into OtherTotal. The focus handlers
 * show the view while it has focus and hide it when focus leaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using System.Linq;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Despatch Item Type Summary Report
    /// </summary>
    /// <UserStory>CSSD-1434</UserStory>
    [Export(typeof(IDespatchPackTypeSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchPackTypeSummaryReportViewModel :
        ReportSearchResultsViewModel<ReportDespatchPackTypeSummaryFilterDTO,
        ReportDespatchPackTypeSummaryDTO>,
        IDespatchPackTypeSummaryReportViewModel
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        [ImportingConstructor]
        public DespatchPackTypeSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Lifecycle event - fired when navigating to a view
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        /// <param name="callback">call back</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;
            // BindDataSources writes to this object, so the report must be bound only after
            // navigation has created it.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Item Type Summary");
        }

        /// <summary>
        /// Set filter for report
        /// </summary>
        protected override void SetFilter()
        {
            // DispatchSearchRequest sends nothing while this flag is true, so it is cleared before
            // each popup opens.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "DespatchPackTypeSummaryReportFilterView", null, Filter);
        }

        /// <summary>
        /// Create default filter
        /// </summary>
        /// <param name="callback">call back action</param>
        protected override void CreateDefaultFilter(Action<ReportDespatchPackTypeSummaryFilterDTO> callback)
        {
            // The defaults are set on the filter the base class supplies, before the caller's
            // callback sees it.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });
            // These lines use the Filter property, not the lambda's filter, so they rely on Filter
            // being assigned by the time the base call returns; any earlier site list is replaced
            // by one holding only the default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatch Search Request method
        /// </summary>
        /// <param name="callback">call back action</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchPackTypeSummaryDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<GetReportDespatchPackTypeSummaryRequest, ReportDespatchPackTypeSummaryResponse>(new GetReportDespatchPackTypeSummaryRequest() { EntityFilter = Filter }, callback);
            }
        }

        /// <summary>
        /// Binds the report view model to the report
        /// </summary>
        /// <param name="reportViewer">report viewer</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 =
                ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo,
                Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The "ReportData" source takes a collection, so the single common data object is
            // wrapped in a one-item list.
            var commonDataViewModels = new List<ReportCommonDataViewModel>();
            commonDataViewModels.Add(ReportCommonDataViewModel);
            //Bind report common data source
            BindDataSource(reportViewer, "ReportData", commonDataViewModels);

            //Get paging lookups for report
            var lookupsToGoOnReport = Results.GroupBy(tp => tp.PackTypeName)
                .OrderByDescending(tp => tp.Sum(t => t.Total))
                .Take(_lookupReportLimit).ToList();

            // Only the names of the groups kept above stay on the report; for example, with 15
            // pack type names ranked by summed Total, the top 12 keep their names and the rows of
            // the other 3 are moved to "other". Groups with equal sums keep their first-appearance
            // order, because OrderByDescending is stable.
            Results = new ObservableCollection<ReportDespatchPackTypeSummaryDTO>(Results.Select(tp =>
            {
                // The list holds at most _lookupReportLimit groups, so this check is a short scan
                // of their keys.
                if (!lookupsToGoOnReport.Any(t => t.Key == tp.PackTypeName))
                {
                    // A row with Total 5 and OtherTotal 0 ends with OtherTotal 5; Total is left as
                    // it was, and the row is changed in place.
                    tp.OtherTotal += tp.Total;
                    tp.PackTypeName = null;
                }
                return tp;
            }));
            // The rows bound here are the rewritten ones, with a null name standing for the
            // "other" bucket.
            BindDataSource(reportViewer, "InstrumentPackItemTypeModel", Results);
        }
        #endregion
        /// <summary>
        /// The number of pack type names shown on their own; all remaining names are added up as
        /// "other".
        /// </summary>
        private int _lookupReportLimit = 12;
        #region ReportListViewModel Members
        /// <summary>
        /// Report's View Title
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Despatch - Item Type Summary Report"; }
        }

        /// <summary>
        /// Report Name
        /// </summary>
        public override string ReportName
        {
            get { return "DespatchPackTypeSummaryReport"; }
        }        
        #endregion
        
        #region Life Cycle Methods 
        /// <summary>
        /// On ViewDeactivated
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// OnViewGotFocus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // The view is shown only after the base focus handling has run.
            SetVisibility(true);
        }

        /// <summary>
        /// OnViewLostFocus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // The view is hidden before the base lost-focus handling runs, which is the reverse of
            // the got-focus order.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
}
