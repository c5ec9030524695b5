namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Logistics;

    /// <summary>
    /// The members of ConsultantPreferencesFilterViewModel that its view and callers use.
    /// </summary>
    public interface IVehiclesFilterViewModel : IEditFilterSearchViewModel<VehicleFilterDTO>
    {
    }
}
