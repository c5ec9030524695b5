namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// The members of SupplierAddEditViewModel that its view and callers use.
    /// </summary>
    public interface ISupplierAddEditViewModel : IAddEditViewModel<SupplierFullDTO>
    {
    }
}
