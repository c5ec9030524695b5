/*
 * Derives from EntityListResponse with PackAlertScanDTO items, the same item type as
 * PackAlertScanResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SavePackAlertsScanResponse : EntityListResponse<PackAlertScanDTO>
    {
    }
}
