/*
 * Adds one ScanTrolleyResultDTO property to CustomResponse, null until assigned.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyScanResponse : CustomResponse
    {
        public ScanTrolleyResultDTO ScanTrolleyResult { get; set; }
    }
}
