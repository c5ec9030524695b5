using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the shift target screen, searched with compliance shift filter and header
    /// types. Besides add and edit, each shift can be suspended or reinstated, so a row can be
    /// taken out of use and brought back later without being deleted.
    /// </summary>
    public interface ISLAShiftSettingManagementViewModel: ISearchResultsViewModel<ComplianceShiftFilterDTO, ComplianceShiftHeaderDTO>
    {
        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the suspend command.
        /// </summary>
        /// <value>The suspend command.</value>
        ICommand SuspendCommand { get; }

        /// <summary>
        /// Gets the reinstate command.
        /// </summary>
        /// <value>The reinstate command.</value>
        ICommand ReinstateCommand { get; }
    }
}
