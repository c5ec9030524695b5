/*
 * Derives from SearchEntityResponse with LocatePackResultDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackLocateResponse : SearchEntityResponse<LocatePackResultDTO>
    {
    }
}
