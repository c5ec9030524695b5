namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Filter of the workstation list.
    /// </summary>
    public interface IWorkstationFilterViewModel : IEditFilterSearchViewModel<WorkstationFilterDTO>
    {
    }
}
