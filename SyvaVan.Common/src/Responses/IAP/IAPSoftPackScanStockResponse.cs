/*
 * Derives from EntityResponse over SoftPackStockHeaderDTO and adds a separate
 * SoftPackScanStockResultDTO exposed as ScanStockResult.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPSoftPackScanStockResponse : EntityResponse<SoftPackStockHeaderDTO>
    {
        public SoftPackScanStockResultDTO ScanStockResult { get; set; }
    }
}
