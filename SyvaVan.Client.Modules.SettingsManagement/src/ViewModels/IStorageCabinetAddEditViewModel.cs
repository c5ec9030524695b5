namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.StorageCabinet;

    /// <summary>
    /// The members of StorageCabinetAddEditViewModel that its view and callers use.
    /// </summary>
    public interface IStorageCabinetAddEditViewModel : IAddEditViewModel<StorageCabinetFullDTO>
    {
    }
}
