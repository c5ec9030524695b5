/*
 * Contract for a view model that searches with a PackItemHeaderFilterDTO, lists
 * PackItemHeaderHeaderDTO rows, takes part in Prism region navigation and offers four commands.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IPackItemHeaderPackManagementViewModel : ISearchResultsViewModel<PackItemHeaderFilterDTO, PackItemHeaderHeaderDTO>, ISearchViewModel<PackItemHeaderFilterDTO>, INavigationAwareViewModel, INavigationAware
    {
        /// <summary>
        /// Each command is get-only; callers bind to or execute the instance the implementer
        /// supplies.
        /// </summary>
        ICommand RemoveCommand 
        { 
            get;
        }

        ICommand ReplaceCommand
        {
            get;
        }

        ICommand ApplyFilterCommand 
        { 
            get; 
        }

        ICommand ShowAssignedCommand
        {
            get;
        }
    }
}
