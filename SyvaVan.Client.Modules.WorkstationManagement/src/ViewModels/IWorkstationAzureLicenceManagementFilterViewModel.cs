namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Filter of the workstation licence list.
    /// </summary>
    public interface IWorkstationAzureLicenceManagementFilterViewModel : IEditFilterSearchViewModel<LicenceFilterDTO>
    {
    }
}
