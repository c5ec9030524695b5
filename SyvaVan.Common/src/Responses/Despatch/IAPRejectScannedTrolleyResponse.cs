/*
 * Adds a ScanTrolleyInspectionDTO result to CustomResponse, the same shape as
 * InspectionScannedTrolleyResponse.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class IAPRejectScannedTrolleyResponse : CustomResponse
    {
        public ScanTrolleyInspectionDTO ScanTrolleyResult { get; set; }
    }
}
