using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the route screen. It declares its own filter command in addition to the search
    /// members it inherits from ISearchResultsViewModel over route filter and header types.
    /// </summary>
    public interface IRouteManagementViewModel : ISearchResultsViewModel<RouteFilterDTO, RouteHeaderDTO>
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
        /// Gets the filter command.
        /// </summary>
        ICommand FilterCommand { get; }
    }
}
