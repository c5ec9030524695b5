using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the SelectTransferPointViewModel.
    /// </summary>
    public interface ISelectTransferPointViewModel
    {
        /// <summary>
        /// Gets the OKCommand command.
        /// </summary>
        /// <value>
        /// The OKCommand command.
        /// </value>
        ICommand OKCommand { get; }
    }
}
