/*
 * Declares twelve get-only selection commands, the widest filter set in this group, for an expiry
 * report filter view.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackExpiryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectBudgetHolderCommand { get; }

        ICommand SelectCostCentreCommand { get; }

        /// <summary>
        /// Level1 and Level2 are separate properties, so an implementation backs each with its own
        /// command instance; any link between their selections lives in the implementer.
        /// </summary>
        ICommand SelectLevel1Command { get; }

        ICommand SelectLevel2Command { get; }

        ICommand SelectHospitalCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectCategoryCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectProcessCommand { get; }
    }
}
