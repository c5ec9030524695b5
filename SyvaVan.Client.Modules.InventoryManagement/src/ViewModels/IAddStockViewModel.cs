/*
 * Provides the two commands that add entries to, and remove them from, a stock list being built.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IAddStockViewModel
    {
        ICommand AddToListCommand { get; }
        ICommand RemoveFromListCommand { get; }
    }
}
