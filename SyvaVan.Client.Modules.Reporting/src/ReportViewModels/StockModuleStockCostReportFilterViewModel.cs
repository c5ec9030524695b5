using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The filter popup of the stock cost report (StockModuleStockCostReportViewModel opens it by
    /// name): it edits the report's filter and hands it back to the report to search.
    /// </summary>
    [Export(typeof(IStockModuleStockCostReportFilterViewModel))]
    public sealed class StockModuleStockCostReportFilterViewModel : ReportFilterSearchViewModel<StockReportStockCostFilterDTO>, IStockModuleStockCostReportFilterViewModel
    {
        public string Title
        {
            get { return "Stock Cost Report Filter"; }
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleStockCost;
        }
    }
}
