namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// The members of UpdateTransferPointsViewModel that its view and callers use.
    /// </summary>
    public interface IUpdateTransferPointsViewModel : IAddEditViewModel<TransferPointsUpdateDTO>
    {
    }
}
