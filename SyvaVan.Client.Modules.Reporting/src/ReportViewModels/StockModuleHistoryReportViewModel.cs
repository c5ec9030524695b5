/*
 * Drives the stock item history report: it shows a filter popup, fills in default filter values,
 * sends the search unless the filter is marked cancelled, and binds the results plus a title data
 * set to a report viewer. The overrides plug into the generic search-results base, which supplies
 * Filter, Results, DataService and the binding helpers used here.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof (IStockModuleHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class
        StockModuleHistoryReportViewModel :
            ReportSearchResultsViewModel
                <ReportStockModuleHistoryFilterDTO,
                    ReportStockModuleHistoryDTO>,
            IStockModuleHistoryReportViewModel
    {
        [ImportingConstructor]
        public StockModuleHistoryReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Replaced on each navigation with a fresh instance, so title values set during an
            // earlier visit do not carry over.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Item History");
        }

        protected override void SetFilter()
        {
            // DispatchSearchRequest sends nothing while this flag is true, so clearing it before
            // the popup opens keeps an earlier cancel from blocking the next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "StockModuleHistoryReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportStockModuleHistoryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default range starts at midnight today.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
            // Only when the user has a stock area location and no from-locations are chosen is the
            // filter seeded with that single id; a null location leaves the list as it is.
            if (AuthorizationService.StockAreaLocationId != null)
                if (Filter.FromAreaLocationIds == null || Filter.FromAreaLocationIds.Count == 0)
                {
                    Filter.FromAreaLocationIds = new List<Guid>();
                    Filter.FromAreaLocationIds.Add(AuthorizationService.StockAreaLocationId.Value);
                }
        }


        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<ReportStockModuleHistoryDTO>> callback)
        {
            // A cancelled search never invokes the callback, so no results arrive.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportStockModulekHistoryRequest, ReportStockModuleHistoryResponse>(
                    new SearchReportStockModulekHistoryRequest {EntityFilter = Filter}, callback);
            }
        }

        public override void BindDataSources(Microsoft.Reporting.WinForms.ReportViewer reportViewer)
        {
            // These data source names must match the dataset names in the report definition named
            // by ReportName.
            BindDataSource(reportViewer, "StockHistory", Results);

            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom,
                Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // A report data source takes a collection, so the single common-data object is wrapped
            // in a one-element list.
            var myList = new List<ReportCommonDataViewModel>();
            myList.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", myList);
        }

        public override string Title => "Report Viewer - Stock Item History Report";
        public override string ReportName => "StockModuleHistoryReport";

        #region Activation Overrides

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling and turned off before the base
            // lost-focus handling.
            SetVisibility(true);
        }


        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion
    }
}
