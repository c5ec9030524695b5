namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Washer;

    /// <summary>
    /// The members of WasherCartFilterViewModel that its view and callers use.
    /// </summary>
    public interface IWasherCartFilterViewModel : IEditFilterSearchViewModel<WasherCartFilterDTO>
    {
    }
}
