namespace SyvaVan.Client.Modules.Workstation.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Moves this site's licence from another workstation to this one.
    /// </summary>
    public interface IWorkstationLicenseSwapViewModel : IAddEditViewModel<WorkstationLicenseSwapDTO>
    {
    }
}
