/*
 * Adds one ScanPackDespatchIssueDTO result to CustomResponse, the same shape as
 * DespatchIssueScannedPackResponse.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchTransportScannedPackResponse : CustomResponse
    {
        public ScanPackDespatchIssueDTO ScanPackResult { get; set; }
    }
}
