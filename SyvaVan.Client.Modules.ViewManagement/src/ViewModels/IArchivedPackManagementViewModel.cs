/*
 * Search-results view-model contract over pack filter and header DTOs for archived packs, adding a
 * FilterCommand.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IArchivedPackManagementViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        ICommand FilterCommand { get; }
    }
}
