using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// The theatre module settings screen, as its view imports it.
    /// </summary>
    public interface ITheatreModuleSettingsViewModel : IAddEditViewModel<SiteSettingsUpdateDTO>
    {
    }
}
