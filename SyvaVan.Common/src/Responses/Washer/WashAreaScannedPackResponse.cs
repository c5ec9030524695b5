/*
 * Two wash area responses: one returns a single pack scan result, the other a list result for a
 * scanned invoice.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WashAreaScannedPackResponse : CustomResponse
    {
        public ScanPackWasherDTO ScanPackResult { get; set; }
    }

    public sealed class WashAreaScannedInvoiceResponse : CustomResponse
    {
        public ScanPackWasherListDTO Results { get; set; }
    }
}
