/*
 * Derives from SearchEntityResponse with PacksInAreaDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PacksInAreaSearchResponse : SearchEntityResponse<PacksInAreaDTO>
    {
    }
}
