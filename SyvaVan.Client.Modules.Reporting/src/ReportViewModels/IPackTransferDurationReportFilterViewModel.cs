/*
 * Declares four get-only selection commands for a transfer duration filter view; implementers
 * provide each command and its behaviour.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackTransferDurationReportFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectPackItemTypeCommand { get; }

        ICommand SelectPriorityCommand { get; }
    }
}
