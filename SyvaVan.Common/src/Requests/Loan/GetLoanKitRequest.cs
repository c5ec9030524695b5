using Agatha.Common;

namespace SyvaVan.Common.Requests.Loan
{
    /// <summary>
    /// Request to get a loan kit
    /// </summary>
    public sealed class GetLoanKitRequest : GetEntityRequest { }
}
