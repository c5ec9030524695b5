namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The device defaults of a workstation.
    /// </summary>
    public interface IDeviceDefaultsViewModel : IEditableViewModel<WorkstationDeviceDefaultsDTO>
    {
    }
}
