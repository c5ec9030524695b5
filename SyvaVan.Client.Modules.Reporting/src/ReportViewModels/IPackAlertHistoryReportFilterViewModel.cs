/*
 * Declares four get-only commands for a filter view to bind to; implementers supply each command
 * instance and its behaviour.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackAlertHistoryReportFilterViewModel
    {
        ICommand SelectAreaCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
