using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The autoclave failure note add edit screen, as its view imports it.
    /// </summary>
    public interface IAutoclaveFailureNoteAddEditViewModel : IAddEditViewModel<MachineNoteFullDTO>
    {
    }
}
