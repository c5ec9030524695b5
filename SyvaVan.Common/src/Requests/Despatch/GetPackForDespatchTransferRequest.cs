/*
 * Custom request wrapping one ScanRequestDTO; the reference is null until set.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchTransferRequest: CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }
}
