/*
 * Derives from SearchEntityResponse with LoanKitHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Loan
{
    using SyvaVan.Common.TransferObjects.Loan;

    public sealed class SearchLoanKitResponse : SearchEntityResponse<LoanKitHeaderDTO>
    {
    }
}
