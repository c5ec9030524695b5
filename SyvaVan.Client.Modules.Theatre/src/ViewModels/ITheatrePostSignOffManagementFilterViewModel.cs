using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The theatre post sign off management filter screen, as its view imports it.
    /// </summary>
    public interface ITheatrePostSignOffManagementFilterViewModel : IEditFilterSearchViewModel<PatientRecordFilterDTO>
    {
    }
}
