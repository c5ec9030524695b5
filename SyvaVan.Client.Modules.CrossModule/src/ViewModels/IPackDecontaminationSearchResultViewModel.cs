using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the PackDecontaminationSearchResultViewModel.
    /// </summary>
    public interface IPackDecontaminationSearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        /// <summary>
        /// Gets the decon command.
        /// </summary>
        /// <value>
        /// The decon command.
        /// </value>
        ICommand DecontaminationCommand { get; }
    }
}
