/*
 * Declares three get-only selection commands for a scan result history filter; implementers supply
 * the instances.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IScanResultHistoryReportFilterViewModel
    {
        ICommand SelectScanProcessAreaCommand { get; }

        ICommand SelectScanResultCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}
