/*
 * Carries a ScanPackWashAreaArrivalDTO in the ScanPackResult property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class WashAreaArrivalScannedPackResponse : CustomResponse
    {
        public ScanPackWashAreaArrivalDTO ScanPackResult { get; set; }
    }
}
