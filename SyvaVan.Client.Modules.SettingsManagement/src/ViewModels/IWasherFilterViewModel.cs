namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Washer;

    /// <summary>
    /// The members of WasherFilterViewModel that its view and callers use.
    /// </summary>
    public interface IWasherFilterViewModel : IEditFilterSearchViewModel<WasherFilterDTO>
    {
    }
}
