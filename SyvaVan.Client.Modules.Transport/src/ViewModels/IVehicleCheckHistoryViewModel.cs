using SyvaVan.Client.Modules.Transport.Views;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Interface for the search results view model for VehicleCheck instances
    /// </summary>
    public interface IVehicleCheckHistoryViewModel : ISearchResultsViewModel<VehicleCheckFilterDTO, VehicleCheckHeaderDTO>
    {
        /// <summary>
        /// Command to view the selected VehicleCheckHeader
        /// </summary>
        ICommand ViewDetailCommand { get; }
    }
}
