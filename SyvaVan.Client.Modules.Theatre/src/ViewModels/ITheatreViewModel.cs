/*
 * Main theatre screen contract: a patient record search plus bindable commands for record upkeep
 * (add, edit, remove, sign off one or all), patient id and theatre changes, four reports, session
 * start and end, signed-off record management, and inventory and stock views.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatreViewModel : ISearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>
    {
        ICommand RemoveCommand { get; }
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand SignOffCommand { get; }
        ICommand SignOffAllCommand { get; }
        ICommand AddPatientIdCommand { get; }
        ICommand EditPatientIdCommand { get; }
        ICommand EditTheatreCommand { get; }
        ICommand DoubleClickCommand { get; }
        ICommand ManageRecordCommand { get; }
        ICommand PatientHistoryReportCommand { get; }
        ICommand PatientUseReportCommand { get; }
        ICommand ItemUseReportCommand { get; }
        ICommand PatientSummaryReportCommand { get; }
        /// <summary>
        /// Session start and end are separate commands, and the contract itself sets no order
        /// between them.
        /// </summary>
        ICommand SessionStartCommand { get; }
        ICommand SessionEndCommand { get; }
        ICommand ManageSignedOffRecordsCommand { get; }
        ICommand InventoryViewCommand { get; }
        ICommand StockViewCommand { get; }
    }
}
