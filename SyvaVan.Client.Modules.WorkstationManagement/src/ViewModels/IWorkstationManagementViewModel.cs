namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using System.Windows.Input;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// View model for the view to manage workstation defaults/licenses in the Workstation Management page
    /// </summary>
    public interface IWorkstationManagementViewModel : ISearchResultsViewModel<WorkstationFilterDTO, WorkstationHeaderDTO>
	{
        /// <summary>
        /// Gets FilterCommand to filter the view from filter parameters.
        /// </summary>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets AssignTransferLocation to assin a transfer location for a workstation
        /// </summary>
        ICommand AssignTransferLocationCommand { get; }

        /// <summary>
        /// Gets ResetWorkstationLicenceCommand to reset a workstations licence
        /// </summary>
        ICommand ResetWorkstationLicenceCommand { get; }

        /// <summary>
        /// Gets ClearModuleCommand to clear workstation module
        /// </summary>
        ICommand ClearModuleCommand { get; }

        /// <summary>
        /// Gets AzureLicenceManagementCommand to go to azure licence management page
        /// </summary>
        ICommand AzureLicenceManagementCommand { get; }
    }
}
