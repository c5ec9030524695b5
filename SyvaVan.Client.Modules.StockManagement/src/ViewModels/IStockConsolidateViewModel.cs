/*
 * Command for removing an entry from the consolidation list.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public interface IStockConsolidateViewModel
    {
        ICommand RemoveFromListCommand { get; }
    }
}
