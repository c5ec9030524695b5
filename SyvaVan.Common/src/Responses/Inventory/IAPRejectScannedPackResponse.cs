/*
 * Carries a ScanPackInspectionDTO in ScanPackResult, the same shape as
 * IAPInspectionScannedPackResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class IAPRejectScannedPackResponse : CustomResponse
    {
        public ScanPackInspectionDTO ScanPackResult { get; set; }
    }
}
