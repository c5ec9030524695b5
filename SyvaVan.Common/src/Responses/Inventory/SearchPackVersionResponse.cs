/*
 * Derives from SearchEntityResponse with PackVersionDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SearchPackVersionResponse : SearchEntityResponse<PackVersionDTO>
    {
    }
}
