/*
 * Commands a deliver-pack view binds to: cancel, confirm, and add from invoice.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferDeliverPackViewModel
    {
        ICommand CancelDeliverCommand { get; }
        ICommand ConfirmDeliverCommand { get; }
        ICommand AddFromInvoiceCommand { get; }
    }
}
