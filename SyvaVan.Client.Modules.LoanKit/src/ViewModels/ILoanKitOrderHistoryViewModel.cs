using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Search results of a loan kit's order history.
    /// </summary>
    public interface ILoanKitOrderHistoryViewModel : ISearchResultsViewModel<LoanKitHistoryFilterDTO, LoanKitHistoryHeaderDTO>
    {
    }
}
