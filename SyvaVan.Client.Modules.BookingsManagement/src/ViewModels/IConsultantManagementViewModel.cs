namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// Interface for the Consultant View Model
    /// </summary>
    public interface IConsultantManagementViewModel : ISearchResultsViewModel<ConsultantFilterDTO, ConsultantHeaderDTO>
    {
        /// <summary>
        /// Gets command to perform an Edit on a Consultant.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets command to perform an Add on a Consultant.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets command to perform a Filter Search on the current search results.
        /// </summary>
        /// <value>The filter command.</value>
        ICommand FilterCommand { get; }
    }
}
