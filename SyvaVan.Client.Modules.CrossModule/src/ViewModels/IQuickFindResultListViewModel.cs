/*
 * Declares what the quick find result list binds to: the text to find, the LocatePackResultDTO
 * results and the one chosen, commands to search and to select, and the navigation hooks of
 * INavigationAwareViewModel.
 */
using System.Collections.Generic;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the QuickFindResultListView binds to.
    /// </summary>
    public interface IQuickFindResultListViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string QuickFind { get; set; }
        IList<LocatePackResultDTO> Results { get; }
        LocatePackResultDTO SelectedResult { get; set; }
        ICommand SearchCommand { get; }
        ICommand SelectCommand { get; }
    }
}
