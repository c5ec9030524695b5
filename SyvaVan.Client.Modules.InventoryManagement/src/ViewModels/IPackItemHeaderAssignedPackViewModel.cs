/*
 * Contract for a view model that searches pack items by PackItemFilterDTO, lists PackItemHeaderDTO
 * results and takes part in Prism region navigation.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IPackItemHeaderAssignedPackViewModel : ISearchResultsViewModel<PackItemFilterDTO, PackItemHeaderDTO>, ISearchViewModel<PackItemFilterDTO>, INavigationAwareViewModel, INavigationAware
    {
        /// <summary>
        /// Both commands are get-only, so the implementer supplies each instance.
        /// </summary>
        ICommand AllPacksCommand {
            get;
        }

        ICommand SelectedPacksCommand {
            get;
        }
    }
}
