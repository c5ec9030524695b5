/*
 * Backs the item priority history summary report and sets the column order and headers used when
 * it is exported. The default filter starts today, keeps time apart from the date, and uses the
 * user's default site as both the owner site and the processing site. SetFilter opens the filter
 * popup on that same Filter. Unless the search was cancelled, DispatchSearchRequest sends it as a
 * SearchReportPackPrioritySummaryRequest. BindDataSources binds the rows, sums the permanent and
 * temporary priority counts into the common report data and sets the date title. The nested enum
 * lists the known export column names in order, and both export overrides parse column names
 * against it, passing any other name to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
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

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    #region PackPriorityHistorySummaryReportViewModel

    /// <summary>
    /// Item Priority History Summary Report
    /// </summary>
    /// <UserStory>US11253</UserStory>
    /// <remarks>09/08/2013 - v2.5.0</remarks>
    [Export(typeof(IPackPriorityHistorySummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackPriorityHistorySummaryReportViewModel :
        ReportSearchResultsViewModel<ReportPackPriorityFilterDTO, ReportPackPrioritySummaryDTO>,
        IPackPriorityHistorySummaryReportViewModel
    {
        #region ExportColumnEnum

        /// <summary>
        /// Default order no for export columns.
        /// </summary>
        enum ExportColumnEnum
        {
            /// <summary>
            /// Declaration order is export order: UniqueCode is 0 and NoOfPermPriority is 7, so
            /// reordering these members reorders the exported columns; the names must match the
            /// column names exactly.
            /// </summary>
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            Speciality,
            DefaultTransferPoint,
            NoOfTempPriority,
            NoOfPermPriority,
        }

        #endregion ExportColumnEnum

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ass">auth</param>
        [ImportingConstructor]
        public PackPriorityHistorySummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }
        
        /// <summary>
        /// Override base to add column order
        /// </summary>
        /// <param name="columnName">name of the export column.</param>
        /// <returns>order</returns>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum column;
            // This TryParse overload is case-sensitive, so "UserCode" gives 1 but "usercode" falls
            // through to the base; a numeric string such as "3" also parses, giving 3.
            if (Enum.TryParse(columnName, out column))
            {
                return (int)column;
            }
            // Columns not named in the enum keep whatever order the base class assigns.
            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// Override base to add report name
        /// </summary>
        protected override string GetReportName()
        {
            // ReportCommonDataViewModel is null until OnNavigatedToView runs, and until then the
            // fixed name below is returned.
            if (ReportCommonDataViewModel != null)
            {
                return ReportCommonDataViewModel.ReportTitle;
            }
            return "Item Priority History Summary";
        }

        /// <summary>
        /// Override base to add column header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum column;
            // Name matching is the same case-sensitive parse used for ordering, so a column gets a
            // custom header only if it also has a custom position.
            if (Enum.TryParse(columnName, out column))
            {
                switch (column)
                {
                    // The UniqueCode column is exported under the shorter header "Code".
                    case ExportColumnEnum.UniqueCode:
                        return "Code";
                    case ExportColumnEnum.UserCode:
                        return "User Code";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "Description";
                    case ExportColumnEnum.Speciality:
                        return "Speciality";
                    case ExportColumnEnum.DefaultTransferPoint:
                        return "Default Transfer Point";
                    case ExportColumnEnum.NoOfTempPriority:
                        return "Temporary Priorities";
                    case ExportColumnEnum.NoOfPermPriority:
                        return "Permanent Priorities";
                }
            }
            // Names the enum does not know, and parsed values that no case matches, get the base
            // class header.
            return base.ExportColumnHeader(columnName);
        }

        /// <summary>
        /// Lifecycle event - fired when navigating to a view
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        /// <param name="callback">call back</param>
        /// <remarks>09/08/2013 - v2.5.0</remarks>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // GetReportName and BindDataSources read this object, so it must exist before either
            // one runs.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Item Priority History Summary");
        }

        /// <summary>
        /// Set filter for report
        /// </summary>
        protected override void SetFilter()
        {
            // DispatchSearchRequest sends nothing while this flag is true, so it is cleared before
            // each popup opens.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackPriorityHistoryReportFilterView", null, Filter);
        }

        /// <summary>
        /// Create default filter
        /// </summary>
        /// <param name="callback">call back action</param>
        protected override void CreateDefaultFilter(Action<ReportPackPriorityFilterDTO> callback)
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
            // Both lists are set on the Filter property after the base call returns, each holding
            // only the default site, and each replaces any earlier list.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatch Search Request method
        /// </summary>
        /// <param name="callback">call back action</param>
        /// <remarks>09/08/2013 - v2.5.0</remarks>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackPrioritySummaryDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportPackPrioritySummaryRequest, ReportPackPrioritySummaryResponse>(new SearchReportPackPrioritySummaryRequest() { EntityFilter = Filter }
                                                , response =>
                                                  {
                                                      // The response is handed on unchanged to the
                                                      // caller's callback.
                                                      callback(response);
                                                  });
            }
        }
        
        /// <summary>
        /// Binds the report view model to the report
        /// </summary>
        /// <param name="reportViewer">report viewer</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            // QuantityOne holds the permanent total and QuantityTwo the temporary total; rows (2
            // permanent, 1 temporary) and (0, 3) give 2 and 4, and an empty result set gives 0 for
            // both.
            ReportCommonDataViewModel.QuantityOne = Results.Sum(x => x.NoOfPermPriority);
            ReportCommonDataViewModel.QuantityTwo = Results.Sum(x => x.NoOfTempPriority);
            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 =
                ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo,
                Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The "ReportData" source takes a collection, so the single common data object, with
            // the totals now set, is wrapped in a one-item list.
            var commonDataViewModels = new List<ReportCommonDataViewModel>();
            commonDataViewModels.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", commonDataViewModels);
        }

        #region ReportListViewModel Members
        /// <summary>
        /// Report's View Title
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Item Priority History Summary Report"; }
        }

        /// <summary>
        /// Report Name
        /// </summary>
        public override string ReportName
        {
            get { return "PackPriorityHistorySummaryReport"; }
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
    #endregion
}
