using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of WasherManagementViewModel.
    /// </summary>
    public interface IWasherManagementViewModel : ISearchResultsViewModel<WasherFilterDTO, WasherHeaderDTO>
    {
        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets the display order command.
        /// </summary>
        /// <value>The display order command.</value>
        ICommand DisplayOrderCommand { get; }

        /// <summary>
        /// Gets the reset cycle command.
        /// </summary>
        /// <value>The reset cycle command.</value>
        ICommand ResetCycleCommand { get; }
    }
}
