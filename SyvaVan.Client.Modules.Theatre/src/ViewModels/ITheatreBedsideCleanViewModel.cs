/*
 * Contract for a view model with commands to remove an item, cancel, or confirm.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatreBedsideCleanViewModel
    {
        ICommand RemoveItemCommand { get; }
        ICommand CancelCommand { get; }
        ICommand ConfirmCommand { get; }
    }
}
