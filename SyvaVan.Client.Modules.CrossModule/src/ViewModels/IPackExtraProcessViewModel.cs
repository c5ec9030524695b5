using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackExtraProcessViewModel.
    /// </summary>
    public interface IPackExtraProcessViewModel
    {
        /// <summary>
        /// Gets the SelectExtraProcess command.
        /// </summary>
        /// <value>
        /// The SelectExtraProcessCommand command.
        /// </value>
        ICommand SelectExtraProcessCommand { get; }
    }
}
