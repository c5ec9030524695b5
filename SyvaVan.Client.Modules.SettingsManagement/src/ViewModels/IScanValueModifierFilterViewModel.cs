namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The members of ScanValueModifierFilterViewModel that its view and callers use.
    /// </summary>
    public interface IScanValueModifierFilterViewModel : IEditFilterSearchViewModel<ScanValueModifierFilterDTO>
    {
    }
}
