/*
 * Drives the stock minimum level report viewer: it opens the filter popup, sends the search
 * request built from the chosen filter and binds the results to the report. SetFilter shows the
 * filter view in the popup region with the current Filter object. DispatchSearchRequest sends that
 * filter only when IsCancelSearch is false, and BindDataSources hands both the results and the
 * report header data to the ReportViewer. RegionMemberLifetime with KeepAlive false lets Prism
 * remove the view from its region once it is deactivated instead of keeping it alive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IStockModuleMinimumLevelReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleMinimumLevelReportViewModel : ReportSearchResultsViewModel<StockReportMinimumLevelFilterDTO, StockReportMinimumLevelDTO>, IStockModuleMinimumLevelReportViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public StockModuleMinimumLevelReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }
        #endregion


        /// <summary>
        /// Recreates the header data on every navigation, after the base handling, so the report
        /// header carries this report's title.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.IsFocused = true;
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Minimum Level Report");
        }

        protected override void SetFilter()
        {
            // Cleared before the popup opens so that a search cancelled earlier does not block the
            // next one.
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "StockModuleMinimumLevelReportFilterView", null, this.Filter);
        }


        /// <summary>
        /// Passes the filter produced by the base class through to callback unchanged.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockReportMinimumLevelFilterDTO> callback)
        {
           
            base.CreateDefaultFilter(
                    delegate (StockReportMinimumLevelFilterDTO filter)
                    {
                        
                        callback(filter);
                    }
                 );
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportMinimumLevelDTO>> callback)
        {
            // When the search was cancelled, no request goes out and callback is never invoked.
            if (!this.Filter.IsCancelSearch)
                DataService.DispatchRequest<StockReportMinimumLevelRequest, StockReportMinimumLevelResponse>(new StockReportMinimumLevelRequest() { EntityFilter = this.Filter }, callback);
        }
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The data source names must match the dataset names in the report definition; the
            // header is wrapped in a one-item list because each data source is bound from a
            // collection.
            base.BindDataSource(reportViewer, "Stock", this.Results);
            List<ReportCommonDataViewModel> cols = new List<Infrastructure.ViewModels.ReportData.ReportCommonDataViewModel>();
            cols.Add(ReportCommonDataViewModel);
          
            base.BindDataSource(reportViewer, "ReportData", cols);
        }


        public override string Title
        {
            get
            {
                return "Report Viewer - Stock Minimum Level Report";
            }
        }
        public override string ReportName
        {
            get
            {
                return "StockModuleMinimumLevelReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

        }
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Hidden before the base handling runs, the reverse of OnViewGotFocus, which shows the
            // view after the base call.
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
