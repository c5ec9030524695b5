using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Represends methods and properties for Select Vehicle view.
    /// </summary>
    public interface IDespatchSelectVehicleViewModel
    {
        /// <summary>
        /// Gets the OK command to confirm the selection of the vehicle.
        /// </summary>
        ICommand OKCommand { get; }
        /// <summary>
        /// Gets the Cancel command to cancel the selection of the vehicle.
        /// </summary>
        ICommand CancelCommand { get; }
    }
}
