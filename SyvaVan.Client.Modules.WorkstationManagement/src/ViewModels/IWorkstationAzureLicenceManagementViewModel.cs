namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using System.Windows.Input;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// View model for the view to manage Azure licences in the Workstation Management page
    /// </summary>
    public interface IWorkstationAzureLicenceManagementViewModel : ISearchResultsViewModel<LicenceFilterDTO, LicenceHeaderDTO>
    {
        /// <summary>
        /// Gets FilterCommand to filter the view from filter parameters.
        /// </summary>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets AddLicenceCommand to add a new licence
        /// </summary>
        ICommand AddLicenceCommand { get; }

        /// <summary>
        /// Gets CreateLicenceFileCommand to create the licence file for the page
        /// </summary>
        ICommand CreateLicenceFileCommand { get; }
    }
}
