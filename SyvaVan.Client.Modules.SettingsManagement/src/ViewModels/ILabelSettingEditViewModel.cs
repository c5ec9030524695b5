namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// The members of LabelSettingEditViewModel that its view and callers use.
    /// </summary>
    public interface ILabelSettingEditViewModel : IAddEditViewModel<LabelSettingFullDTO>
    {
    }
}
