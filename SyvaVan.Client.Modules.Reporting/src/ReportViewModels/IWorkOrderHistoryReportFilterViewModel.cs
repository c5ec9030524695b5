/*
 * Declares three get-only selection commands for a work order history filter; implementers supply
 * each instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWorkOrderHistoryReportFilterViewModel
    {
        ICommand SelectProcessingSiteCommand { get; }
        ICommand SelectOperatorCommand { get; }
        ICommand SelectTransferPointCommand { get; }
    }
}
