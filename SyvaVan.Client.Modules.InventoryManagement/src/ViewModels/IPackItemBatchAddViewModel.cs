/*
 * Provides the commands for a batch pack-item add: mark items as checked, set a batch, open the
 * media library and save the built pack.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IPackItemBatchAddViewModel
    {
        ICommand SetItemCheckedCommand { get; }
        ICommand SetBatchCommand { get; }
        ICommand ViewMediaLibraryCommand { get; }
        ICommand SaveBuildPackCommand { get; }
    }
}
