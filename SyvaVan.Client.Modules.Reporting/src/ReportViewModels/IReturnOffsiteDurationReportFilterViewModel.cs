/*
 * Declares five get-only selection commands for an offsite duration filter view; implementers
 * supply each command instance and decide what it does.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IReturnOffsiteDurationReportFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectDespatchLocationCommand { get; }

        ICommand SelectPackItemTypeCommand { get; }

        ICommand SelectPriorityCommand { get; }
    }
}
