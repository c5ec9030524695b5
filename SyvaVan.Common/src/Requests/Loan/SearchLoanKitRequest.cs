/*
 * Search request typed to LoanKitFilterDTO; it declares nothing beyond the generic base.
 */
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Common.Requests.Loan
{
    public sealed class SearchLoanKitRequest : SearchEntityRequest<LoanKitFilterDTO> { }
}
