using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the AdHocPrintSearchResultViewModel.
    /// </summary>
    public interface IAdHocPrintSearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        /// <summary>
        /// Gets the print command.
        /// </summary>
        /// <value>
        /// The print command.
        /// </value>
        ICommand PrintCommand { get; }
    }
}
