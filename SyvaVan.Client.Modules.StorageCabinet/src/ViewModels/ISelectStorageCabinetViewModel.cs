/*
 * Declares a storage cabinet selection view model that exposes only an OK command.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    public interface ISelectStorageCabinetViewModel
    {
        ICommand OKCommand { get; }
    }
}
