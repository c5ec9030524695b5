using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the ListDefinitionManagementViewModel.
    /// </summary>
    public interface IListDefinitionManagementViewModel : ISearchResultsViewModel<LookupFilterDTO, LookupHeaderDTO>
    {
        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>
        /// The add command.
        /// </value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>
        /// The edit command.
        /// </value>
        ICommand EditCommand { get; }
    }
}
