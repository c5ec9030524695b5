/*
 * Declares three get-only selection commands for a returns pick list filter; implementers supply
 * each instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaReturnsPickListReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectSpecialityCommand { get; }
    }
}
