using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the site screen. Licences are edited through a separate command from the site
    /// itself, so changing a site's licences does not require the site edit command.
    /// </summary>
    public interface ISiteLocationManagementViewModel : ISearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>
    {
        /// <summary>
        /// Gets the Edit SiteLocation command.
        /// </summary>
        /// <value>The Edit Site command.</value>
        ICommand EditSiteCommand { get; }

        /// <summary>
        /// Gets the Add SiteLocation command.
        /// </summary>
        /// <value>The Add Site command.</value>
        ICommand AddSiteCommand { get; }

        /// <summary>
        /// Gets the Edit Licences command.
        /// </summary>
        /// <value>The Edit Licences command.</value>
        ICommand EditLicencesCommand { get; }

    }
}
