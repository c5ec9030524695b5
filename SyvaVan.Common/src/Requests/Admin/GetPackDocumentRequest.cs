/*
 * Single-entity request for a pack document with no members of its own.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetPackDocumentRequest : GetEntityRequest
    {
    }
}
