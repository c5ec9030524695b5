using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Search-results view-model contract for washers that shares the autoclave history's filter
    /// and row DTOs, exposing commands to refresh the summary, edit a note and view an image.
    /// </summary>
    public interface IWasherCycleHistoryManagementViewModel :
        ISearchResultsViewModel<TrackingHistoryFilterDTO, MachineCycleNotesHistoryDTO>
    {
        ICommand RefreshSummaryCommand { get; }

        ICommand EditNoteCommand { get; }

        ICommand ViewImageCommand { get; }
    }
}
