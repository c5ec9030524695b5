/*
 * Declares eight get-only selection commands for a priority history filter view; implementers
 * supply each command instance, and the interface places no order on their use.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackPriorityHistoryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectBudgetHolderCommand { get; }

        ICommand SelectLevel1Command { get; }

        ICommand SelectLevel2Command { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}
