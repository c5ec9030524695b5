/*
 * Return-pack screen contract: commands to edit quantity, remove a pack, cancel, leave pending,
 * confirm the transfer and handle a double-click.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferReturnPackViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand CancelTransferCommand { get; }
        ICommand LeavePendingCommand { get; }
        ICommand ConfirmTransferCommand { get; }
        ICommand DoubleClickCommand { get; }
    }
}
