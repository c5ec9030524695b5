using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of TheatreItemGroupManagementViewModel.
    /// </summary>
    public interface ITheatreItemGroupManagementViewModel : ISearchResultsViewModel<TheatreItemGroupFilterDTO, TheatreItemGroupDTO>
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
        /// Gets the Show Assigned Items command.
        /// </summary>
        /// <value>The Show Assigned Items command.</value>
        ICommand ShowAssignedItemsCommand { get; }
    }
}
