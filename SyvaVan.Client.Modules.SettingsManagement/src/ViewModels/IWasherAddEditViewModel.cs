namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Washer;

    /// <summary>
    /// The members of WasherAddEditViewModel that its view and callers use.
    /// </summary>
    public interface IWasherAddEditViewModel : IAddEditViewModel<WasherFullDTO>
    {
    }
}
