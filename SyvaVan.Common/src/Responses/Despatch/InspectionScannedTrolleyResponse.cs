/*
 * Adds a ScanTrolleyInspectionDTO result to CustomResponse, matching
 * IAPRejectScannedTrolleyResponse's shape.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class InspectionScannedTrolleyResponse : CustomResponse
    {
        public ScanTrolleyInspectionDTO ScanTrolleyResult { get; set; }
    }
}
