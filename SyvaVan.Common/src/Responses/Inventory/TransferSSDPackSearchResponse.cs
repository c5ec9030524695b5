/*
 * Derives from SearchEntityResponse with SSDPackHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class TransferSSDPackSearchResponse : SearchEntityResponse<SSDPackHeaderDTO>
    {
    }
}
