namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.IAP;

    /// <summary>
    /// The members of PackingMachineFilterViewModel that its view and callers use.
    /// </summary>
    public interface IPackingMachineFilterViewModel : IEditFilterSearchViewModel<PackingMachineFilterDTO>
    {
    }
}
