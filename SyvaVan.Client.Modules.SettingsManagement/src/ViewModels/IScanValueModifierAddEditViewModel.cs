namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The members of ScanValueModifierAddEditViewModel that its view and callers use.
    /// </summary>
    public interface IScanValueModifierAddEditViewModel : IAddEditViewModel<ScanValueModifierFullDTO>
    {
    }
}
