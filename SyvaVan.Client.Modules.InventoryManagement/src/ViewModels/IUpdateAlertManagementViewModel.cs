/*
 * Contract for a view model that searches with an AlertUpdateFilterDTO, lists AlertUpdateHeaderDTO
 * results, takes part in Prism navigation and exposes filter and update commands.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IUpdateAlertManagementViewModel : ISearchResultsViewModel<AlertUpdateFilterDTO, AlertUpdateHeaderDTO>, ISearchViewModel<AlertUpdateFilterDTO>, INavigationAwareViewModel, INavigationAware
    {
        ICommand FilterCommand { get; }
        ICommand UpdateCommand { get; }
       
    
    }
}
