/*
 * Patient record search contract, filtered by PatientRecordFilterDTO with PatientRecordHeaderDTO
 * rows, that adds only a filter command to the inherited search members.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatrePostSignOffTransferItemViewModel : ISearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>
    {
        ICommand FilterCommand { get; }
    }
}
