/*
 * Search-results view-model contract over active storage cabinet filter and row DTOs, adding a
 * FilterCommand for the view to bind.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IActiveStorageCabinetsViewModel :
        ISearchResultsViewModel<ActiveStorageCabinetFilterDTO, ActiveStorageCabinetDTO>
    {
        ICommand FilterCommand { get; }
    }
}
