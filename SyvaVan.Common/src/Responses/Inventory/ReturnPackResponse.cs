/*
 * Derives from EntityListResponse with ReturnPackHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ReturnPackResponse : EntityListResponse<ReturnPackHeaderDTO>
    {
    }
}
