/*
 * Carries a ScanPackNonConformDTO scan result in the ScanPackResult property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NonConformanceScannedPackResponse : CustomResponse
    {
        public ScanPackNonConformDTO ScanPackResult { get; set; }
    }
}
