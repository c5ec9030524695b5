/*
 * Derives from EntityResponse over PackFullDTO and adds a ScanPackResultDTO in ScanPackResult.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class IAPScanPackFullResponse : EntityResponse<PackFullDTO>
    {
        public ScanPackResultDTO ScanPackResult { get; set; }
    }
}
