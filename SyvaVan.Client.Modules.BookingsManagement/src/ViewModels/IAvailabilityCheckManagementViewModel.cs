namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// Interface for the Availability Check Management View Model
    /// </summary>
    public interface IAvailabilityCheckManagementViewModel : INavigationAwareViewModel
    {
        /// <summary>
        /// Gets command to perform an Edit.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }
    }
}
