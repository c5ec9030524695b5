/*
 * Search-results view-model contract over tracking-history filters and machine cycle note history
 * rows for autoclaves, exposing commands to refresh the summary, edit a note and view an image.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IAutoclaveCycleHistoryManagementViewModel :
        ISearchResultsViewModel<TrackingHistoryFilterDTO, MachineCycleNotesHistoryDTO>
    {
        ICommand RefreshSummaryCommand { get; }

        ICommand EditNoteCommand { get; }

        ICommand ViewImageCommand { get; }
    }
}
