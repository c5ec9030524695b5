/*
 * Shows the stock rejection history report, using the base search-results view model for
 * filtering, searching and binding. Navigation creates the common report header. SetFilter opens
 * the filter popup. CreateDefaultFilter starts the filter at today. DispatchSearchRequest sends
 * the rejection request with that filter, and BindDataSources hands the results and header to the
 * ReportViewer. Focus changes toggle the view's visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove this view from its region once it is deactivated, so
    /// each navigation gets a fresh instance.
    /// </summary>
    [Export(typeof(IStockModuleStockRejectReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleStockRejectReportViewModel : ReportSearchResultsViewModel
        <StockReportRejectionFilterDTO, StockReportRejectionDTO>, IStockModuleStockRejectReportViewModel
    {
        [ImportingConstructor]
        public StockModuleStockRejectReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Created after the base call, so it replaces any header set there; BindDataSources
            // later fills its second title line from the filter.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Reject History");
        }

        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            // Clears the cancel flag first, then passes the same Filter object to the popup as its
            // navigation parameter.
            NavigateToView("PopupRegion", "StockModuleStockRejectReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<StockReportRejectionFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // DateTime.Today is the start of today, with no time of day; only
                // DateFrom is overridden, the rest keeps the base defaults.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportRejectionDTO>> callback)
        {
            // With IsCancelSearch set, no request is sent and the callback is never called.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest<StockReportStockRejectionRequest, StockReportStockRejectionResponse>(new StockReportStockRejectionRequest
                {
                    EntityFilter = Filter
                }, callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // "StockHistory" and "ReportData" are the data source names this report is bound
            // under.
            BindDataSource(reportViewer, "StockHistory", Results);

            // The second title line is built from the filter's date and time range at bind time.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The header goes in a one-item list so it can be bound as a data source like the
            // results.
            var reportCommonDataViewModels = new List<ReportCommonDataViewModel>();
            reportCommonDataViewModels.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModels);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Stock Item Rejection Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "StockModuleRejectReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Hidden before the base lost-focus handling runs; OnViewGotFocus shows it again after
            // the base call.
            SetVisibility(false);

            base.OnViewLostFocus();
        }
    }
}
