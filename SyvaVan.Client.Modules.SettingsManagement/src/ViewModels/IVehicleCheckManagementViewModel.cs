using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the vehicle check screen. It searches vehicle check settings with their filter
    /// and header types and adds a separate filter command next to add and edit.
    /// </summary>
    public interface IVehicleCheckManagementViewModel : ISearchResultsViewModel<VehicleCheckSettingFilterDTO, VehicleCheckSettingHeaderDTO>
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
