/*
 * Derives from SearchEntityResponse with PackHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackSearchResponse : SearchEntityResponse<PackHeaderDTO>
    {
    }
}
