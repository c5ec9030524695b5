/*
 * Declares three get-only selection commands for a returns patient filter; implementers supply
 * each instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaReturnsPatientReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
