/*
 * Derives from SearchEntityResponse with AlertUpdateHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class AlertUpdateSearchResponse : SearchEntityResponse<AlertUpdateHeaderDTO>
    {
    }
}
