/*
 * Search request typed to the LoanKitHistoryFilterDTO filter; it adds no members.
 */
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Common.Requests.Loan
{
    public sealed class SearchLoanKitHistoryRequest : SearchEntityRequest<LoanKitHistoryFilterDTO> { }
}
