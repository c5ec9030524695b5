namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Filter of the mobile device list.
    /// </summary>
    public interface IMobileDeviceFilterViewModel : IEditFilterSearchViewModel<WorkstationDeviceFilterDTO>
    {
    }
}
