/*
 * Derives from SearchEntityResponse with NonConformancePackHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NonConformancePackSearchResponse : SearchEntityResponse<NonConformancePackHeaderDTO>
    {
    }
}
