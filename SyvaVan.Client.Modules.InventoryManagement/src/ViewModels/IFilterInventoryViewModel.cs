/*
 * Provides one selection command for each inventory filter field, covering location, speciality,
 * category, transfer point, cost centre, budget holder, level 1 and level 2, owner and processing
 * site, position tree, rating, machine, manual and ultrasonic wash, sterile method and loan pack
 * type. Each field is picked through its own command.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IFilterInventoryViewModel
    {
        ICommand SelectCurrentLocationCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectCategoryCommand { get; }

        ICommand SelectDefaultTransferPointCommand { get; }

        ICommand SelectCostCentreCommand { get; }

        ICommand SelectBudgetHolderCommand { get; }

        ICommand SelectLevel1Command { get; }

        ICommand SelectLevel2Command { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectPositionTreeCommand { get; }

        ICommand SelectRatingCommand { get; }

        ICommand SelectMachineWashCommand { get; }

        ICommand SelectManualWashCommand { get; }

        ICommand SelectUltrasonicWashCommand { get; }

        ICommand SelectSterileMethodCommand { get; }

        ICommand SelectLoanPackTypeCommand { get; }
    }
}
