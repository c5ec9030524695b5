namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Bookings;

    /// <summary>
    /// Interface for the Consultant Preference Manage Packs View Model
    /// </summary>
    public interface IConsultantPreferencesManagePacksViewModel : IAddEditViewModel<ConsultantPreferenceFullDTO>
    {
        /// <summary>
        /// Gets command to perform an Add Preferred packs
        /// </summary>
        /// <value>The Add Preferred command.</value>
        ICommand AddPreferredCommand { get; }

        /// <summary>
        /// Gets command to perform a remove preferred packs
        /// </summary>
        /// <value>The remove preferred command.</value>
        ICommand RemovePreferredCommand { get; }

        /// <summary>
        /// Gets command to perform an Add alternative packs
        /// </summary>
        /// <value>The add alternative command.</value>
        ICommand AddAlternativeCommand { get; }

        /// <summary>
        /// Gets command to perform a remove alternative packs
        /// </summary>
        /// <value>The remove alternative command.</value>
        ICommand RemoveAlternativeCommand { get; }

        /// <summary>
        /// Gets command to perform an Add loan kit requirement
        /// </summary>
        /// <value>The Add loan kit requirement command.</value>
        ICommand AddLoanKitRequirementCommand { get; }

        /// <summary>
        /// Gets command to perform a remove loan kit requirement
        /// </summary>
        /// <value>The remove loan kit requirement command.</value>
        ICommand RemoveLoanKitRequirementCommand { get; }

        /// <summary>
        /// Gets command to perform a duplicate consultant preference.
        /// </summary>
        /// <value>The duplicate command.</value>
        ICommand DuplicateCommand { get; }
    }
}
