using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// View model that holds the data for a Stock Links report
    /// </summary>
    [Export(typeof(IStockLinksReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockLinksReportViewModel : ReportViewModel<ReportStockLinksDTO>, IStockLinksReportViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockLinksReportViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public StockLinksReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Fires when the view is navigated to
        /// </summary>
        /// <param name="navigationContext">the navigation context</param>
        /// <param name="callback">the action to call when this method is complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The title model is set before the base call so that the base class has it during
            // navigation.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Links Report");

            // The report data comes whole from the region context, with no search. Model must be
            // set before BindDataSources runs.
            Model = GetDataFromRegionContext<ReportStockLinksDTO>();

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Binds the data sources used by the report.
        /// </summary>
        /// <param name="reportViewer">The report viewer.</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Model.PackList);
            // The old and new stock headers are each wrapped in a one-item list because a report
            // data source needs a collection.
            List<StockHeaderDTO> oldStock = new List<StockHeaderDTO>();
            oldStock.Add(Model.OldStock);
            BindDataSource(reportViewer, "OldStock", oldStock);

            List<StockHeaderDTO> newStock = new List<StockHeaderDTO>();
            newStock.Add(Model.NewStock);
            BindDataSource(reportViewer, "NewStock", newStock);

            List<ReportCommonDataViewModel> reportTitleData = new List<ReportCommonDataViewModel>();
            reportTitleData.Add(ReportCommonDataViewModel);

            // The title block is also bound as a one-item list.
            BindDataSource(reportViewer, "ReportData", reportTitleData);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Stock Links Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "StockLinksReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }
    }
}
