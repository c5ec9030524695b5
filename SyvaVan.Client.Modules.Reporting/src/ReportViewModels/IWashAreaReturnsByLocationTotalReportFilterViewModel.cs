/*
 * Declares eight get-only selection commands for a returns-by-location filter view, including
 * separate Level1 and Level2 commands; implementers supply the instances and decide how they
 * execute.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaReturnsByLocationTotalReportFilterViewModel
    {
        ICommand SelectTheatreCommand { get; }

        ICommand SelectTransferPointCommand { get; }

        ICommand SelectCostCentreCommand { get; }

        ICommand SelectBudgetHolderCommand { get; }

        ICommand SelectLevel1Command { get; }

        ICommand SelectLevel2Command { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectCategoryCommand { get; }
    }
}
