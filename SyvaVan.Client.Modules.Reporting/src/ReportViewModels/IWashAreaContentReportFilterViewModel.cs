/*
 * Declares seven get-only selection commands for a wash area content filter view. The transfer
 * point and transfer point return selections are separate properties, so each binds to its own
 * command.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaContentReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectWasherCommand { get; }

        ICommand SelectTransferPointReturnCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
