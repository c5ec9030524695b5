/*
 * Derives from SearchEntityResponse with NonConformanceCommentHistoryDTO items and adds no
 * members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NonConformancePackCommentSearchResponse : SearchEntityResponse<NonConformanceCommentHistoryDTO>
    {
    }
}
