/*
 * Declares a view model exposing a command that cancels an extra process.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
  public interface IStorageCabinetExtraProcessViewModel
  {
    ICommand CancelExtraProcessCommand { get; }
  }
}
