/*
 * Search-results view-model contract over non-conformance pack filter and header DTOs, exposing
 * commands to edit, sign off, reinstate and view files.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface INonConformanceActionManagementViewModel : ISearchResultsViewModel<NonConformancePackFilterDTO, NonConformancePackHeaderDTO>
    {
        ICommand EditCommand { get; }

        ICommand SignOffCommand { get; }

        ICommand ReinstateCommand { get; }

        ICommand ViewFilesCommand { get; }
    }
}
