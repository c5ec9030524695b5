using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the required fields screen. Its rows are site locations, so required fields are
    /// edited for the selected site rather than found through a filter of their own.
    /// </summary>
    public interface IRequiredFieldsManagementViewModel : ISearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>
    {
        /// <summary>
        /// Gets the Edit RequiredFields command.
        /// </summary>
        /// <value>The Edit requiredFields command.</value>
        ICommand EditRequiredFieldsCommand { get; }

    }
}
