namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The members of IAPSettingsEditViewModel that its view and callers use.
    /// </summary>
    public interface IIAPSettingsEditViewModel : IAddEditViewModel<SiteSettingsUpdateDTO>
    {
    }
}
