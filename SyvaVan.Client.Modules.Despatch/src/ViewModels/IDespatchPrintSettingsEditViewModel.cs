using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Edits the despatch print settings of the site.
    /// </summary>
    public interface IDespatchPrintSettingsEditViewModel : IAddEditViewModel<SiteSettingsUpdateDTO>
    {
        DespatchPrintSettingsEditViewModel.SettingsViewModel Setting { get; }
    }
}
