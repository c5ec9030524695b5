/*
 * Drives the stock-location report screen in the same sequence: navigation sets focus and creates
 * header data, SetFilter opens the location filter popup on the shared Filter,
 * DispatchSearchRequest sends the filter unless IsCancelSearch is set, and BindDataSources feeds
 * the results and header data to the ReportViewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IStockModuleLocationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleLocationReportViewModel : ReportSearchResultsViewModel<StockReportStockLocationFilterDTO, StockReportStockLocationDTO>, IStockModuleLocationReportViewModel
    {
        [ImportingConstructor]
        public StockModuleLocationReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;

            // Created on each navigation; BindDataSources wraps it in a one-item list for the
            // "ReportData" source, so it must exist before binding.
            ReportCommonDataViewModel = new Infrastructure.ViewModels.ReportData.ReportCommonDataViewModel("Stock Location Report");


        }

        protected override void CreateDefaultFilter(Action<StockReportStockLocationFilterDTO> callback)
        {
            // Adds nothing to the base default; seeding the location ids is done by the filter
            // view model's own CreateDefaultFilter.
            base.CreateDefaultFilter(filter =>
            {
                callback(filter);
            });
        }

        protected override void SetFilter()
        {
            // Cleared before the popup opens on this Filter, so the search goes ahead afterwards
            // unless the flag has been set again.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "StockModuleLocationReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportStockLocationDTO>> callback)
        {
            // A set flag skips the request entirely, and callback is not called.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<StockReportStockLocationRequest, StockReportStockLocationResponse>(new StockReportStockLocationRequest { EntityFilter = Filter }, callback);
            }
        }



        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Stock", Results);

            List<ReportCommonDataViewModel> data = new List<ReportCommonDataViewModel>();
            data.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", data);

        }

        public override string Title
        {
            get { return "Report Viewer - Stock Location Report"; }
        }

        public override string ReportName
        {
            get { return "StockModuleLocationReport"; }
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
            // Visibility is turned off before the base handler runs, the reverse of
            // OnViewGotFocus, where it is turned on after the base call.
            SetVisibility(false);

            base.OnViewLostFocus();
        }

    }
}
