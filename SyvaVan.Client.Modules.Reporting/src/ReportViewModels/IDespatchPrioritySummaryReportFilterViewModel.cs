/*
 * The contract for the despatch priority summary filter. It exposes twelve get-only selection
 * commands, the widest set among the despatch filters shown.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IDespatchPrioritySummaryReportFilterViewModel
    {
        #region List selection commands

        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectBudgetHolderCommand { get; }
        ICommand SelectLevel1Command { get; }
        ICommand SelectLevel2Command { get; }
        ICommand SelectProcessingSiteCommand { get; }
        ICommand SelectOperatorCommand { get; }
        ICommand SelectItemTypeCommand { get; }
        ICommand SelectCategoryCommand { get; }
        ICommand SelectCostCentreCommand { get; }
        ICommand SelectDespatchPriorityCommand { get; }
        /// <summary>
        /// Display priority is a separate selection from despatch priority, so a filter can choose
        /// each one on its own.
        /// </summary>
        ICommand SelectDisplayPriorityCommand { get; }

        #endregion

    }
}
