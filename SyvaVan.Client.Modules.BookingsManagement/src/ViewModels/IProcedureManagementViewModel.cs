/*
 * Specializes the search-results contract with ProcedureFilterDTO filters and ProcedureHeaderDTO
 * rows, adding edit, add and filter commands.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    public interface IProcedureManagementViewModel : ISearchResultsViewModel<ProcedureFilterDTO, ProcedureHeaderDTO>
    {
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
        ICommand FilterCommand { get; }
    }
}
