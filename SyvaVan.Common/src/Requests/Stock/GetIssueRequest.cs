/*
 * Sealed single-entity request; all its data comes from GetEntityRequest.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetIssueRequest : GetEntityRequest { }
}
