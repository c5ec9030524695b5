using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the StockIssuePickListViewModel.
    /// </summary>
    public interface IStockIssuePickListViewModel
    {
        ICommand EditQuantityCommand { get; }

        /// <summary>
        /// Switches a line between its primary and alternate stock locations.
        /// </summary>
        ICommand TogglePrimaryAlternateLocCommand { get; }

        ICommand ChangeIssueToLocationCommand { get; }

        ICommand AddStockCommand { get; }

        ICommand EditStockLocCommand { get; }

        ICommand RemoveStockCommand { get; }

        /// <summary>
        /// Issues the picklist after the lines have been edited.
        /// </summary>
        ICommand IssuePickListCommand { get; }
    }
}
