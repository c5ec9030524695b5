using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of TriggeredEventTestConnectionViewModel.
    /// </summary>
    public interface ITriggeredEventTestConnectionViewModel : IEditableViewModel<TriggeredEventFullDTO>
    {
        /// <summary>
        /// Gets the Test Connection command.
        /// </summary>
        /// <value>The Test Connection command.</value>
        ICommand TestConnectionCommand { get; }
    }
}
