/*
 * Derives from EntityListResponse with LoanKitPackDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Loan
{
    using SyvaVan.Common.TransferObjects.Loan;

    public sealed class LoanKitPackListResponse : EntityListResponse<LoanKitPackDTO>
    {
    }
}
