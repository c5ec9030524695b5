/*
 * Adds commands to a patient record search, filtered by PatientRecordFilterDTO with
 * PatientRecordHeaderDTO rows, to remove, edit or sign off records, manage patient ids, change
 * theatre and handle double-clicks.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface IPatientManagementViewModel : ISearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>
    {
        ICommand RemoveCommand { get; }
        ICommand EditCommand { get; }
        ICommand SignOffCommand { get; }
        ICommand AddPatientIdCommand { get; }
        ICommand EditPatientIdCommand { get; }
        ICommand EditTheatreCommand { get; }
        ICommand DoubleClickCommand { get; }
    }
}
