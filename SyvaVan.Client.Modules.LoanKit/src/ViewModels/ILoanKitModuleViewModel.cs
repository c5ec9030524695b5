/*
 * Search-results view model over loan kits, with a LoanKitFilterDTO filter and LoanKitHeaderDTO
 * rows, plus commands to add, edit, quick-find, clear the quick filter, filter and view history.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    public interface ILoanKitModuleViewModel : ISearchResultsViewModel<LoanKitFilterDTO, LoanKitHeaderDTO>
    {
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand QuickFindFilterCommand { get; }
        ICommand ClearQuickFilterCommand { get; }
        ICommand FilterCommand { get; }
        ICommand ViewHistoryCommand { get; }
    }
}
