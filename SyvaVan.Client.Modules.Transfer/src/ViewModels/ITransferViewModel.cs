/*
 * Declares a view-model contract that exposes read-only commands for a view to bind to, and takes
 * part in Prism region navigation.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Implementers must also provide the navigation callbacks inherited from INavigationAware.
    /// </summary>
    public interface ITransferViewModel : INavigationAware
    {
        ICommand AssignWorkstationCommand { get; }
        ICommand NTPMaintenanceCommand { get; }
        ICommand PacksInSSDCommand { get; }
        ICommand ReprintCommand { get; }
        ICommand ConsultantPreferencesCommand { get; }
        ICommand ManageStoreLocationCommand { get; }
        ICommand AddItemToStoreLocationCommand { get; }

        ICommand InventoryViewCommand { get; }
    }
}
