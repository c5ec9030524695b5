using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Received by Stock summary report
    /// </summary>
    [Export(typeof(IStockModuleReceiveSummaryReportViewModel))]
    // This view model is not kept alive in its region and is created every time it is needed
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleReceiveSummaryReportViewModel : ReportSearchResultsViewModel<StockReportReceiveSummaryFilterDTO, StockReportReceiveSummaryDTO>, IStockModuleReceiveSummaryReportViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public StockModuleReceiveSummaryReportViewModel(IAuthorizationService ass) : base(ass) { }

        #endregion

        /// <summary>
        /// Event that raises when a view is navigated to
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Focus is set once base navigation has finished.
            IsFocused = true;

            // A new common-data object is made on each navigation, because the view model is not
            // kept alive.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Received by Stock");
        }

        /// <summary>
        /// Set the filter values
        /// </summary>
        protected override void SetFilter()
        {
            // The flag is reset before the dialog opens, so only a cancel in this dialog session
            // stops the next search.
            Filter.IsCancelSearch = false;
            // The dialog is handed the same Filter instance, so its edits go straight to this view
            // model's filter.
            NavigateToView("PopupRegion", "StockModuleReceiveSummaryReportFilterView", null, Filter);
        }

        /// <summary>
        /// Sets the default filter values
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockReportReceiveSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(StockReportReceiveSummaryFilterDTO filter)
            {
                // Default search starts from the start of today; DateTo and the times are left to
                // the base defaults.
                filter.DateFrom = DateTime.Today;

                callback.Invoke(filter);
            });
        }

        /// <summary>
        /// Places the associated request on the dispatcher
        /// </summary>
        /// <param name="callback">Completion callback</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportReceiveSummaryDTO>> callback)
        {
            // When the search is cancelled no request is sent and the callback is never called.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest(
                    new StockReportReceiveSummaryRequest { EntityFilter = Filter },
                    (StockReportReceiveSummaryResponse response) => callback(response)
                );
            }
        }

        /// <summary>
        /// Binds the specific datasources for the search results viewmodel.
        /// </summary>
        /// <param name="reportViewer"></param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Results are bound without change, under the dataset name the report file expects.
            BindDataSource(reportViewer, "Stock", Results);

            // The subtitle reflects the filter dates and the TimeSpan times, which the filter
            // dialog keeps in step with its pickers.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            var reportCommonDataViewModels = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            // The report reads its common header data from a one-item list named ReportData.
            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModels);
        }

        /// <summary>
        /// The title for the search results view
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Received by Stock"; }
        }

        /// <summary>
        /// The report name which is used to locate the .rdlc file
        /// </summary>
        public override string ReportName
        {
            get { return "StockModuleReceiveSummaryReport"; }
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
            // Visibility is switched off before the base handles the lost focus, the reverse of
            // the got-focus order.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }

}
