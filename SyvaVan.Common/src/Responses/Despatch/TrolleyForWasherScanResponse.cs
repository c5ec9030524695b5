/*
 * Adds one ScanTrolleyWasherResultDTO property to CustomResponse, null until a caller sets it.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyForWasherScanResponse : CustomResponse
    {
        public ScanTrolleyWasherResultDTO ScanTrolleyResult { get; set; }
    }
}
