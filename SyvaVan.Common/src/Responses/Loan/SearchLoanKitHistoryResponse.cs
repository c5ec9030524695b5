/*
 * Derives from SearchEntityResponse with LoanKitHistoryHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Loan
{
    using SyvaVan.Common.TransferObjects.Loan;

    public sealed class SearchLoanKitHistoryResponse : SearchEntityResponse<LoanKitHistoryHeaderDTO>
    {
    }
}
