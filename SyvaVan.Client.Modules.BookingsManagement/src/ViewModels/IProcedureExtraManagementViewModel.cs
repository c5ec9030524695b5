/*
 * Extends the generic search-results contract, typed with ProcedureExtraFilterDTO as the filter
 * and ProcedureExtraHeaderDTO as each result row, and adds add, filter and duplicate commands.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    public interface IProcedureExtraManagementViewModel
        : ISearchResultsViewModel<ProcedureExtraFilterDTO, ProcedureExtraHeaderDTO>
    {
        ICommand AddCommand { get; }
        ICommand FilterCommand { get; }
        ICommand DuplicateCommand { get; }
    }
}
