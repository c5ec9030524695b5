using Agatha.Common;

namespace SyvaVan.Common.Requests.Loan
{
    /// <summary>
    /// Request to SetPackAsExternalLoanType
    /// </summary>
    public sealed class SetPackAsExternalLoanTypeRequest : GetEntityRequest
    { }
}
