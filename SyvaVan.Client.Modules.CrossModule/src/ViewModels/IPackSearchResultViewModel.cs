using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackSearchResultViewModel.
    /// </summary>
    public interface IPackSearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        /// <summary>
        /// Gets the select pack command.
        /// </summary>
        /// <value>
        /// The select pack command.
        /// </value>
        ICommand SelectPackCommand { get; }
    }
}
