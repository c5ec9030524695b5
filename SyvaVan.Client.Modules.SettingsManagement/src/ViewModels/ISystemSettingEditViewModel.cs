namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The members of SystemSettingEditViewModel that its view and callers use.
    /// </summary>
    public interface ISystemSettingEditViewModel : IAddEditViewModel<SystemSettingUpdateDTO>
    {
    }
}
