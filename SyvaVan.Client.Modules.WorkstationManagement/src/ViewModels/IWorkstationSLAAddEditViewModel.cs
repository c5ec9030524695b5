namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Edits a workstation's SLA display settings.
    /// </summary>
    public interface IWorkstationSLAAddEditViewModel : IAddEditViewModel<WorkstationFullDTO>
    {
    }
}
