/*
 * Backs the stock cost report screen. Navigating here sets focus and creates the shared header
 * data titled for this report. SetFilter opens the filter view in the popup region with the
 * current Filter. DispatchSearchRequest sends that filter to the data service unless the search
 * was cancelled. BindDataSources then gives the report viewer the results, a one-item header list
 * and the system culture parameter.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{

    #region Stock Cost Report
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region once it is deactivated, so each
    /// navigation here gets a new instance.
    /// </summary>
    [Export(typeof(IStockModuleStockCostReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleStockCostReportViewModel :
        ReportSearchResultsViewModel<StockReportStockCostFilterDTO, StockReportStockCostDTO>,
        IStockModuleStockCostReportViewModel
    {
        #region Constructor.
        [ImportingConstructor]
        public StockModuleStockCostReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }
        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;

            // Instantiate the common report display view model.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Cost Report");
        }

        protected override void CreateDefaultFilter(Action<StockReportStockCostFilterDTO> callback)
        {
            // Passes the base default filter on to the callback unchanged.
            base.CreateDefaultFilter(filter => { callback(filter); });
        }

        protected override void SetFilter()
        {
            // Clears the cancel flag before the filter popup opens, because DispatchSearchRequest
            // sends no request while the flag is true.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "StockModuleStockCostReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(
                    Action<SearchEntityResponse<StockReportStockCostDTO>>
                    callback)
        {
            // On a cancelled search this returns without invoking the callback, so no response
            // reaches the base class.
            if (Filter.IsCancelSearch) return;
            DataService.DispatchRequest<StockReportStockCostRequest, StockReportStockCostResponse>(
                new StockReportStockCostRequest
                {
                    EntityFilter = Filter
                },
                callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The "Stock" data source receives the search results.
            BindDataSource(reportViewer, "Stock", Results);

            // The header data is wrapped in a one-element list to be bound as a data source like
            // the results.
            var listReportData = new List<ReportCommonDataViewModel>();
            listReportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", listReportData);

            // The "culture" parameter comes from the system default culture setting.
            ReportParameter param = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.SystemDefaultCultureInfo));
            reportViewer.LocalReport.SetParameters(param);
        }

        public override string Title
        {
            get { return "Report Viewer - Stock Cost Report"; }
        }

        public override string ReportName
        {
            get { return "StockModuleCostReport"; }
        }
        #region Overrides


        /// <summary>
        /// When derived, is called after the 
        /// <see cref="MVVMFramework.ViewModels.IViewModel"/> 
        /// is no longer the current 
        /// <see cref="MVVMFramework.ViewModels.IViewModel"/>.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Occurs whenever the view receives the focus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // The base handler runs before the view is made visible.
            SetVisibility(true);
        }

        /// <summary>
        ///   Occurs whenever the view loses the focus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Visibility is cleared before the base handler runs, the reverse of the order in
            // OnViewGotFocus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }


        #endregion
    }
    #endregion
}
