/*
 * Carries a LoanKitFullDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.Loan
{
    using SyvaVan.Common.TransferObjects.Loan;

    public sealed class LoanKitResponse : EntityResponse<LoanKitFullDTO>
    {
    }
}
