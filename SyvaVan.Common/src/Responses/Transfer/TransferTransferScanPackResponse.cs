/*
 * Two responses for transfer-transfer scanning: one returns a single pack scan result, the other a
 * list result for a scanned invoice.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferTransferScannedPackResponse : CustomResponse
    {
        public ScanPackTransferTransferDTO ScanPackResult { get; set; }
    }

    public sealed class TransferTransferScannedInvoiceResponse : CustomResponse
    {
        public ScanPackTransferTransferListDTO Results { get; set; }
    }
}
