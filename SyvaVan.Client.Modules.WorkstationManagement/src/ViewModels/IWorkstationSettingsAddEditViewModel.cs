namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Edits a workstation's settings and printers.
    /// </summary>
    public interface IWorkstationSettingsAddEditViewModel : IAddEditViewModel<WorkstationFullDTO>
    {
    }
}
