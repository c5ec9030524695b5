/*
 * Carries a ScanPackInspectionDTO in ScanPackResult on a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class IAPInspectionScannedPackResponse : CustomResponse
    {
        public ScanPackInspectionDTO ScanPackResult { get; set; }
    }
}
