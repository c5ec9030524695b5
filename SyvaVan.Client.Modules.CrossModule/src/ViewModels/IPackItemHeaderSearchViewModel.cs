/*
 * Declares what the pack item header search view binds to: search results over
 * PackItemHeaderFilterDTO and PackItemHeaderHeaderDTO, three commands, and the search text and
 * message text, both settable.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackItemHeaderSearchView binds to.
    /// </summary>
    public interface IPackItemHeaderSearchViewModel : ISearchResultsViewModel<PackItemHeaderFilterDTO, PackItemHeaderHeaderDTO>
    {
        ICommand SelectHeaderCommand { get; }

        ICommand LocateRecordCommand { get; }

        ICommand GridSelectCommand { get; }

        string SearchText { get; set; }

        string SearchMessage { get; set; }
    }
}
