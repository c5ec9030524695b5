namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.StorageCabinet;

    /// <summary>
    /// The members of StorageCabinetFilterViewModel that its view and callers use.
    /// </summary>
    public interface IStorageCabinetFilterViewModel : IEditFilterSearchViewModel<StorageCabinetFilterDTO>
    {
    }
}
