/*
 * Contract for a view model that searches with a PackCommentUpdateFilterDTO, lists
 * PackCommentUpdateHeaderDTO results, takes part in Prism navigation and exposes three get-only
 * commands.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{    
    public interface IUpdateCommentManagementViewModel : ISearchResultsViewModel<PackCommentUpdateFilterDTO, PackCommentUpdateHeaderDTO>, ISearchViewModel<PackCommentUpdateFilterDTO>, INavigationAwareViewModel, INavigationAware
    {
        ICommand FilterCommand { get; }
        ICommand UpdateCommentCommand { get; }
        ICommand UpdateSettingCommand { get; }
    }
}
