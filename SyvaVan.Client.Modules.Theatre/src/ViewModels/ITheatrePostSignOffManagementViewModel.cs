/*
 * Adds a filter command and a patient id edit command to a patient record search over
 * PatientRecordFilterDTO and PatientRecordHeaderDTO.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatrePostSignOffManagementViewModel : ISearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>
    {
        ICommand FilterCommand { get; }
        ICommand EditPatientIdCommand { get; }
    }
}
