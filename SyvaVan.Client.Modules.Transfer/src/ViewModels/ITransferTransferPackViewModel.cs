using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Defines a contract for Transfer Pack viewmodels
    /// </summary>
    public interface ITransferTransferPackViewModel
    {
        /// <summary>
        /// Commands are exposed as ICommand so views can bind to them without depending on the
        /// implementing viewmodel.
        /// </summary>
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand CancelTransferCommand { get; }
        ICommand ConfirmTransferCommand { get; }
    }
}
