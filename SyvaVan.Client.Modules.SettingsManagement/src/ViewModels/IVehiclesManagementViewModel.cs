using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the vehicle screen. Like the repair service location screen, it extends only
    /// INavigationAwareViewModel and supplies its own filter command.
    /// </summary>
    public interface IVehiclesManagementViewModel : INavigationAwareViewModel
    {
        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the filter command.
        /// </summary>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }
    }
}
