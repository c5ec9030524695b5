/*
 * Declares a view model exposing a command to show the storage cabinet area.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowStorageCabinetAreaCommand { get; }
    }
}
