/*
 * Declares the out-of-service view model contract, which exposes only an OK command.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
  public interface IStorageCabinetOutOfServiceViewModel
  {
    ICommand OKCommand { get; }
  }
}
