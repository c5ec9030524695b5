/*
 * Derives from SearchEntityResponse with PackCommentUpdateHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackCommentUpdateSearchResponse : SearchEntityResponse<PackCommentUpdateHeaderDTO>
    {
    }
}
