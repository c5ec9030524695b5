/*
 * Receive-pack screen contract: commands to edit, remove, cancel, confirm, add from invoice and
 * add to store location. SetSelectedPacks accepts the view's selection as an untyped sequence.
 */
using System.Collections;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferReceivePackViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand CancelReceiveCommand { get; }
        ICommand ConfirmReceiveCommand { get; }
        ICommand AddFromInvoiceCommand { get; }
        ICommand AddItemToStoreLocationCommand { get; }
        void SetSelectedPacks(IEnumerable selection);
    }
}
