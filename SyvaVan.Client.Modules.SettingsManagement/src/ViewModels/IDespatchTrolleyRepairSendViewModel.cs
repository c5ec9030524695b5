namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Despatch;

    /// <summary>
    /// The members of DespatchTrolleyRepairSendViewModel that its view and callers use.
    /// </summary>
    public interface IDespatchTrolleyRepairSendViewModel : IAddEditViewModel<DespatchTrolleySendToRepairServiceDTO>
    {
    }
}
