using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackCommentEditSearchResultViewModel.
    /// </summary>
    public interface IPackCommentEditSearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        /// <summary>
        /// Gets the edit comment command.
        /// </summary>
        /// <value>
        /// The edit comment command.
        /// </value>
        ICommand EditCommentCommand { get; }
    }
}
