/*
 * Declares five get-only selection commands for a report filter view; the interface fixes only
 * their names, and implementers decide how each executes.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackAlertReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }

        ICommand SelectTriggerPointCommand { get; }
    }
}
