/*
 * The contract for the despatch production summary filter. It has seven selection commands,
 * covering transfer point, budget holder, both levels, processing site, category and cost centre,
 * but no speciality, operator or item type selection.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IDespatchProductionSummaryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectBudgetHolderCommand { get; }
        ICommand SelectLevel1Command { get; }
        ICommand SelectLevel2Command { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }
        ICommand SelectCategoryCommand { get; }
        ICommand SelectCostCentreCommand { get; }

        
    }
}
