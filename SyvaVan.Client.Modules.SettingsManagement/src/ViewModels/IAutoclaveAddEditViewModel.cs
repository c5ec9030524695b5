namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Autoclave;

    /// <summary>
    /// The members of AutoclaveAddEditViewModel that its view and callers use.
    /// </summary>
    public interface IAutoclaveAddEditViewModel : IAddEditViewModel<AutoclaveFullDTO>
    {
    }
}
