/*
 * Carries a ScanPackAutoclaveDTO as the scan result of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Autoclave
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class AutoclaveScannedPackResponse : CustomResponse
    {
        public ScanPackAutoclaveDTO ScanPackResult { get; set; }
    }
}
