using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Contract for the module licence screen. Its results are full ModuleLicenceDTO rows rather
    /// than header rows, and licences can only be edited here, not added.
    /// </summary>
    public interface ISiteLocationModuleManagementViewModel : ISearchResultsViewModel<ModuleLicenceFilterDTO, ModuleLicenceDTO>
    {
        /// <summary>
        /// Gets the edit module licence command.
        /// </summary>
        /// <value>The edit module licence command.</value>
        ICommand EditModuleLicenceCommand { get; }
    }
}
