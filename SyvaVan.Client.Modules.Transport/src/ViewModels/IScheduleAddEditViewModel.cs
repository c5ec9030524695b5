using System.Windows.Input;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Interface for the addedit view model for ScheduleDTO instances
    /// </summary>
    public interface IScheduleAddEditViewModel : IAddEditViewModel<ScheduleDTO>
    {
        /// <summary>
        /// Command to save and keep the dialog open
        /// </summary>
        ICommand SaveDontCloseCommand { get; }
    }
}
