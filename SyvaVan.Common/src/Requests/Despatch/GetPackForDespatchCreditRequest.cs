/*
 * Custom request wrapping one ScanRequestDTO describing the scanned item.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchCreditRequest:CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }
}
