using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The storage cabinet note add edit screen, as its view imports it.
    /// </summary>
    public interface IStorageCabinetNoteAddEditViewModel : IAddEditViewModel<MachineNoteFullDTO>
    {
    }
}
