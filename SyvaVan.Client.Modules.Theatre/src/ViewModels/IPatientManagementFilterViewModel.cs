using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The patient management filter screen, as its view imports it.
    /// </summary>
    public interface IPatientManagementFilterViewModel : IEditFilterSearchViewModel<PatientRecordFilterDTO>
    {
    }
}
