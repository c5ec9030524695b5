namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Bookings;

    /// <summary>
    /// Interface for the Consultant Preference View Model
    /// </summary>
    public interface IConsultantPreferencesManagementViewModel : ISearchResultsViewModel<ConsultantPreferenceFilterDTO, ConsultantPreferenceHeaderDTO>
    {
        /// <summary>
        /// Gets command to perform an Add on a Consultant Preference.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets command to perform a Filter Search on the current search results.
        /// </summary>
        /// <value>The filter command.</value>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets command to perform a View on a Consultant Preference.
        /// </summary>
        /// <value>The View command.</value>
        ICommand ViewPreferenceCommand { get; }

        /// <summary>
        /// Gets command to perform an OK.
        /// </summary>
        /// <value>The OK command.</value>
        ICommand OKCommand { get; }

        /// <summary>
        /// Gets command to perform a double click - edit.
        /// </summary>
        /// <value>The double click command.</value>
        ICommand DoubleClickCommand { get; }

        /// <summary>
        /// Gets command to perform an Import Data File.
        /// </summary>
        /// <value>The Import data file command.</value>
        ICommand ImportDataFileCommand { get; }

        /// <summary>
        /// Gets command to perform an Duplicate.
        /// </summary>
        /// <value>The duplicate command.</value>
        ICommand DuplicateCommand { get; }

        /// <summary>
        /// Gets command to perform an Multi Edit.
        /// </summary>
        /// <value>The Multi Edit command.</value>
        ICommand MultiEditCommand { get; }
    }
}
