/*
 * Carries a ReturnPackResultDTO in the ScanPackResult property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ReturnScannedPackResponse : CustomResponse
    {
        public ReturnPackResultDTO ScanPackResult { get; set; }
    }
}
