/*
 * The contract for the despatch instrument banding report filter. It has one get-only ICommand for
 * each list the user picks filter values from, ten in all: transfer point, speciality, budget
 * holder, both levels, processing site, operator, item type, category and cost centre.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IDespatchInstrumentBandingReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectBudgetHolderCommand { get; }
        ICommand SelectLevel1Command { get; }
        ICommand SelectLevel2Command { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectItemTypeCommand { get; }
        ICommand SelectCategoryCommand { get; }
        ICommand SelectCostCentreCommand { get; }

        
    }
}
