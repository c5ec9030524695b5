/*
 * Commands for the credit-pack screen's invoice and pack actions, so a view can bind to them
 * without knowing the concrete view model.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchCreditPackViewModel
    {
        ICommand FindInvoiceCommand { get; }

        ICommand EditQuantityCommand { get; }

        ICommand RemovePackCommand { get; }

        ICommand CancelCreditCommand { get; }

        ICommand CreditReturnCommand { get; }

        ICommand CreditLeaveCommand { get; }

        ICommand RemoveFromInvoiceCommand { get; }
    }
}
