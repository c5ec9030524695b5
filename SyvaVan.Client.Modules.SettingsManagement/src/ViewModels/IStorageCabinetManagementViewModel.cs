using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of StorageCabinetManagementViewModel.
    /// </summary>
    public interface IStorageCabinetManagementViewModel : ISearchResultsViewModel<StorageCabinetFilterDTO, StorageCabinetHeaderDTO>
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
    }
}
