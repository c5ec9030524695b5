/*
 * Read-only contract for one recorded vehicle check: vehicle, driver, route, defect state and
 * comment, the list of checked items, and a command to view an item's image.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Interface for the view model showing one recorded vehicle check
    /// </summary>
    public interface IVehicleCheckHistoryDetailViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        DateTime CreationDate { get; }
        string VehicleName { get; }
        string DriverName { get; }
        string RouteName { get; }
        bool HasDefect { get; }
        bool DefectVehicleUsed { get; }
        string Comment { get; }
        string PositionTypeDescription { get; }
        ObservableCollection<VehicleCheckItemDTO> VehicleChecks { get; }
        /// <summary>
        /// The only settable member: the item chosen in VehicleChecks.
        /// </summary>
        VehicleCheckItemDTO SelectedItem { get; set; }
        ICommand ViewImageCommand { get; }
    }
}
