using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    #region DespatchPrioritySummaryReportViewModel
    /// <summary>
    /// Despatch Priority Summary Report
    /// </summary>
    /// <UserStory>CSSD-1435</UserStory>
    [Export(typeof(IDespatchPrioritySummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchPrioritySummaryReportViewModel :
        ReportSearchResultsViewModel<ReportDespatchPrioritySummaryFilterDTO,
        ReportDespatchPrioritySummaryDTO>,
        IDespatchPrioritySummaryReportViewModel
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        [ImportingConstructor]
        public DespatchPrioritySummaryReportViewModel(IAuthorizationService ass)
            : base(ass) { }

        /// <summary>
        /// Lifecycle event - fired when navigating to a view
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        /// <param name="callback">call back</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The base handles navigation first; the title set after it is the one the report
            // shows.
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;
            // A fresh common-data object per navigation, so a title line or totals from an earlier
            // visit never carry over.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Priority Summary");
        }

        /// <summary>
        /// Set filter for report
        /// </summary>
        protected override void SetFilter()
        {
            // Cleared before the popup opens so a search cancelled earlier does not suppress the
            // next one; the popup can set it again.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "DespatchPrioritySummaryReportFilterView", null, Filter);
        }

        /// <summary>
        /// Create default filter
        /// </summary>
        /// <param name="callback">call back action</param>
        protected override void CreateDefaultFilter(Action<ReportDespatchPrioritySummaryFilterDTO> callback)
        {
            // The defaults are applied inside the callback the base invokes, so they land on the
            // filter object it creates before the caller sees it.
            base.CreateDefaultFilter(filter =>
            {
                // The range starts at the start of today, with time treated apart from the date.
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });
            // Runs after the base call and assigns Filter directly, so it relies on Filter already
            // being set by then; the list is replaced, not appended to, leaving only the user's
            // default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatch Search Request method
        /// </summary>
        /// <param name="callback">call back action</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchPrioritySummaryDTO>> callback)
        {
            // When the popup was cancelled the callback is never invoked, so no results arrive and
            // the report keeps what it had.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportDespatchPrioritySummaryRequest, ReportDespatchPrioritySummaryResponse>(new SearchReportDespatchPrioritySummaryRequest() { EntityFilter = Filter }, callback);
            }
        }

        /// <summary>
        /// Binds the report view model to the report
        /// </summary>
        /// <param name="reportViewer">report viewer</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The data-source names must match the dataset names in the report definition, or the
            // report shows no data.
            BindDataSource(reportViewer, "Packs", Results);
            ReportCommonDataViewModel.ReportTitleLine2 =
                ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo,
                Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The common data is bound as a one-item list because a report data source takes a
            // collection.
            var commonDataViewModels = new List<ReportCommonDataViewModel>();
            commonDataViewModels.Add(ReportCommonDataViewModel);
            //Bind report common data source
            BindDataSource(reportViewer, "ReportData", commonDataViewModels);
        }

        #region ReportListViewModel Members
        /// <summary>
        /// Report's View Title
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Despatch - Priority Summary Report"; }
        }

        /// <summary>
        /// Report Name
        /// </summary>
        public override string ReportName
        {
            get { return "DespatchPrioritySummaryReport"; }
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
            SetVisibility(true);
        }

        /// <summary>
        /// OnViewLostFocus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Visibility is hidden before the base handles the lost focus, the reverse of the
            // got-focus order.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
    #endregion
}
