/*
 * Single-entity request for a stock document with no members of its own.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStockDocumentRequest : GetEntityRequest
    {
    }
}
