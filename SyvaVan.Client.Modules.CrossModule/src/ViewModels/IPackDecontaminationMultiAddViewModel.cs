using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackDecontaminationMultiAddViewModel.
    /// </summary>
    public interface IPackDecontaminationMultiAddViewModel
    {
        /// <summary>  
        /// Gets the remove pack command.
        /// </summary>
        /// <value>
        /// The remove pack command.
        /// </value>
        ICommand RemovePackCommand { get; }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>
        /// The close command.
        /// </value>
        ICommand CloseCommand { get; }
    }
}
