/*
 * Declares four get-only selection commands for a stock module history filter, with separate
 * commands for the from and to site locations.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IStockModuleHistoryReportFilterViewModel
    {
        ICommand SelectOperatorCommand { get; }
        ICommand SelectSupplierCommand { get; }
        ICommand SelectFromSiteLocationCommand { get; }
        ICommand SelectToSiteLocationCommand { get; }
    }
}
