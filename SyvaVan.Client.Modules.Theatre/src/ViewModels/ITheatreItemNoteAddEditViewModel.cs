using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The theatre item note add edit screen, as its view imports it.
    /// </summary>
    public interface ITheatreItemNoteAddEditViewModel : IAddEditViewModel<PatientItemNoteDTO>
    {
    }
}
