/*
 * Derives from SearchEntityResponse with PackItemHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackItemSearchResponse : SearchEntityResponse<PackItemHeaderDTO>
    {
    }
}
