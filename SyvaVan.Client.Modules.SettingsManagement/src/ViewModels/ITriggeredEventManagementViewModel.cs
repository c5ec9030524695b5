using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of TriggeredEventManagementViewModel.
    /// </summary>
    public interface ITriggeredEventManagementViewModel : ISearchResultsViewModel<TriggeredEventFilterDTO, TriggeredEventHeaderDTO>
    {
        /// <summary>
        /// Gets the filter command.
        /// </summary>
        /// <value>The filter command.</value>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets the add contact command.
        /// </summary>
        /// <value>The add contact command.</value>
        ICommand AddContactCommand { get; }

        /// <summary>
        /// Gets the edit contact command.
        /// </summary>
        /// <value>The edit contact command.</value>
        ICommand EditContactCommand { get; }

        /// <summary>
        /// Gets the add event contact command.
        /// </summary>
        /// <value>The add event contact command.</value>
        ICommand AddEventContactCommand { get; }

        /// <summary>
        /// Gets the Test Connection command.
        /// </summary>
        /// <value>The Test Connection command.</value>
        ICommand TestConnectionCommand { get; }

        /// <summary>
        /// Gets the Test Service command.
        /// </summary>
        /// <value>The Test Service command.</value>
        ICommand TestServiceCommand { get; }
    }
}
