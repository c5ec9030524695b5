/*
 * Derives from EntityListResponse with LockPackDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class LockOrUnlockPackResponse : EntityListResponse<LockPackDTO>
    {
    }
}
