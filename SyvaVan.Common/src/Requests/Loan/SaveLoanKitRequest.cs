/*
 * Save request whose entity payload type is LoanKitFullDTO; it adds no members.
 */
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Common.Requests.Loan
{
    public sealed class SaveLoanKitRequest : SaveEntityRequest<LoanKitFullDTO> {}
}
