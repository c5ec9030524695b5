using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Interface for the filter view model of the vehicle check history
    /// </summary>
    public interface IVehicleCheckHistoryFilterViewModel : IEditFilterSearchViewModel<VehicleCheckFilterDTO>
    {
        string Title { get; }
        bool HasDefect { get; set; }
        bool IsVehicleSelected { get; }
        ICommand SelectVehicleCommand { get; }
        IInteractionRequest SelectedItemRequest { get; }
    }
}
