/*
 * Returns the result of scanning a trolley for manual wash.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ManualWashScannedTrolleyResponse : CustomResponse
    {
        public ScanTrolleyManualWashDTO ScanTrolleyResult { get; set; }
    }
}
