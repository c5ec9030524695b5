/*
 * Derives from EntityListResponse with PackAlertScanDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackAlertScanResponse : EntityListResponse<PackAlertScanDTO>
    {
    }
}
