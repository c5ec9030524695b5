/*
 * Adds one ScanPackDespatchIssueDTO result to CustomResponse; DespatchTransportScannedPackResponse
 * has the same shape.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchIssueScannedPackResponse : CustomResponse
    {
        public ScanPackDespatchIssueDTO ScanPackResult { get; set; }
    }
}
