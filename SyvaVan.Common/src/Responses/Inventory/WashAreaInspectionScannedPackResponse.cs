/*
 * Carries a ScanPackInspectionDTO in the ScanPackResult property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class WashAreaInspectionScannedPackResponse : CustomResponse
    {
        public ScanPackInspectionDTO ScanPackResult { get; set; }
    }
}
