using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The active vehicles screen, as its view imports it.
    /// </summary>
    public interface IActiveVehiclesViewModel : ISearchResultsViewModel<ActiveVehicleFilterDTO, ActiveVehicleDTO>
    {
    }
}
