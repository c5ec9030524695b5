/*
 * Drives the expiring-stock report screen: navigation sets focus and creates the shared header
 * data, SetFilter opens the filter popup on the same Filter object, and DispatchSearchRequest
 * sends that filter to the data service unless the search was cancelled. BindDataSources then
 * hands the results and the header data to the ReportViewer.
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
    /// <summary>
    /// KeepAlive = false lets Prism remove this view model from its region when it is deactivated
    /// instead of keeping it cached.
    /// </summary>
    [Export(typeof(IStockModuleExpiringReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleExpiringReportViewModel : ReportSearchResultsViewModel<StockReportExpiringStockFilterDTO, StockReportExpiringStockDTO>, IStockModuleExpiringReportViewModel
    {
        [ImportingConstructor]
        public StockModuleExpiringReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;

            // Recreated on each navigation; BindDataSources reads it, so binding before navigation
            // would put a null into the "ReportData" list.
            ReportCommonDataViewModel = new Infrastructure.ViewModels.ReportData.ReportCommonDataViewModel("Expiring Stock Report");


        }

        protected override void SetFilter()
        {
            // The flag is cleared before the popup opens on this same Filter, so a cancel left
            // from an earlier popup does not block the next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "StockModuleExpiringReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<StockReportExpiringStockFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                 // This screen defaults the expiry cutoff to the current moment, whereas the
                 // filter view model's own default clears it to null.
                 filter.ExpiryBy = DateTime.Now;
                callback(filter);
            });
        }
 	    protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportExpiringStockDTO>> callback)
        {
            // When the flag is set no request is sent and callback is not called.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<StockReportExpiringStockRequest, StockReportExpiringStockResponse>(new StockReportExpiringStockRequest { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Stock", Results);
            
            List<ReportCommonDataViewModel> data = new List<ReportCommonDataViewModel>();
            // The data source takes a collection, so the single header object goes into a one-item
            // list.
            data.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", data);

        }

        public override string Title
        {
            get { return "Report Viewer - Expiring Stock Report"; }
        }

        public override string ReportName { get { return "StockModuleExpiringReport"; } }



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
            SetVisibility(false);

            base.OnViewLostFocus();
        }

    }
}
