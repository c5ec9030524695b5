/*
 * Declares eleven get-only selection commands for a pack history filter view, including separate
 * commands for machine trolley and despatch trolley. Implementers decide what each command does
 * when it runs.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackHistoryReportFilterViewModel
    {
        ICommand SelectMachineCommand { get; }

        ICommand SelectMachineTrolleyCommand { get; }

        ICommand SelectDespatchTrolleyCommand { get; }

        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }

        ICommand SelectProcessTreeCommand { get; }

        ICommand SelectLoanPackTypeCommand { get; }
    }
}
