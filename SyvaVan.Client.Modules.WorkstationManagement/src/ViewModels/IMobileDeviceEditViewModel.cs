namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Add and edit screen for one mobile device.
    /// </summary>
    public interface IMobileDeviceEditViewModel : IAddEditViewModel<WorkstationDeviceFullDTO>
    {
    }
}
