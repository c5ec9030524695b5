/*
 * Contract exposing two get-only commands that a view can bind to.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{  
    public interface IStockQuickRemoveViewModel
    {
        ICommand AddToListCommand { get; }

        ICommand RemoveFromListCommand { get; }
    }
}
