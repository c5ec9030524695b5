/*
 * Search-results view-model contract over active washer filter and row DTOs, adding a
 * FilterCommand for binding.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IActiveWashersViewModel : ISearchResultsViewModel<ActiveWasherFilterDTO, ActiveWasherDTO>
    {
        ICommand FilterCommand { get; }
    }
}
