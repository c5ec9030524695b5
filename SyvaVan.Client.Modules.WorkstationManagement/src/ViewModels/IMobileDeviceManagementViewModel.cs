namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using System.Windows.Input;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// View model for the view to assign defaults to the Mobile device workstations in the 
    /// Workstation Management page
    /// </summary>
    public interface IMobileDeviceManagementViewModel : ISearchResultsViewModel<WorkstationDeviceFilterDTO, WorkstationDeviceHeaderDTO>
    {
        /// <summary>
        /// Gets FilterCommand to filter the view from filter parameters.
        /// </summary>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets Edit Command
        /// </summary>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets Authenticate Command 
        /// </summary>
        ICommand AuthenticateCommand { get; }

        /// <summary>
        /// Gets EndSession Command
        /// </summary>
        ICommand EndSessionCommand { get; }
    }
}
