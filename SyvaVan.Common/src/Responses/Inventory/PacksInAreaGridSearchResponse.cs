/*
 * Derives from SearchEntityResponse with PacksInAreaGridDTO rows and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PacksInAreaGridSearchResponse : SearchEntityResponse<PacksInAreaGridDTO>
    {
    }
}
