using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackDecontaminationActiveViewModel.
    /// </summary>
    public interface IPackDecontaminationActiveViewModel : ISearchResultsViewModel<DecontaminationFilterDTO, DecontaminationHeaderDTO>
    {
        /// <summary>
        /// Gets the view item command.
        /// </summary>
        /// <value>
        /// The view item command.
        /// </value>
        ICommand ViewItemCommand { get; }
    }
}
