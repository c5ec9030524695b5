/*
 * Returns the result of scanning a pack for manual wash.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ManualWashScannedPackResponse : CustomResponse
    {
        public ScanPackManualWashDTO ScanPackResult { get; set; }
    }
}
