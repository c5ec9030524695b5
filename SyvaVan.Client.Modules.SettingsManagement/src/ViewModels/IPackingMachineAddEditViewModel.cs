namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.IAP;

    /// <summary>
    /// The members of PackingMachineAddEditViewModel that its view and callers use.
    /// </summary>
    public interface IPackingMachineAddEditViewModel : IAddEditViewModel<PackingMachineFullDTO>
    {
    }
}
