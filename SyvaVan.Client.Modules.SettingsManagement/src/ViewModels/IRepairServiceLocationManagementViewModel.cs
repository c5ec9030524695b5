using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the repair service location screen. It extends INavigationAwareViewModel rather
    /// than ISearchResultsViewModel, so it has no typed filter or results members here and exposes
    /// its own filter command instead.
    /// </summary>
    public interface IRepairServiceLocationManagementViewModel : INavigationAwareViewModel
    {
        /// <summary>
        /// Gets the filter command.
        /// </summary>
        /// <value>The filter repairService location command.</value>
        ICommand FilterRepairServiceLocationCommand { get; }

        /// <summary>
        /// Gets the add repairService location command.
        /// </summary>
        /// <value>The add repairService location command.</value>
        ICommand AddRepairServiceLocationCommand { get; }

        /// <summary>
        /// Gets the edit repairService location command.
        /// </summary>
        /// <value>The edit repairService location command.</value>
        ICommand EditRepairServiceLocationCommand { get; }
    }
}
