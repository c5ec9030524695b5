/*
 * Search-results view-model contract over active washer filter and row DTOs, exposing commands to
 * add items, cancel a queue and fail a chamber.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IActiveChambersViewModel : ISearchResultsViewModel<ActiveWasherFilterDTO, ActiveWasherDTO>
    {
        ICommand AddItemsCommand { get; }

        ICommand CancelQueueCommand { get; }

        ICommand FailChamberCommand { get; } 
    }
}
