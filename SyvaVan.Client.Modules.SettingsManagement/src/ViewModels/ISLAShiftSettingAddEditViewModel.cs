namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Compliance;

    /// <summary>
    /// The members of SLAShiftSettingAddEditViewModel that its view and callers use.
    /// </summary>
    public interface ISLAShiftSettingAddEditViewModel : IAddEditViewModel<ComplianceShiftFullDTO>
    {
    }
}
