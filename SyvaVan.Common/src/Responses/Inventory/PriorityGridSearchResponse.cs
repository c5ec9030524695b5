/*
 * Derives from SearchEntityResponse with PriorityGridDTO rows and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PriorityGridSearchResponse : SearchEntityResponse<PriorityGridDTO>
    {
    }
}
