/*
 * Custom request sending both a DespatchTrolleyPackDTO and a ScanRequestDTO for the transfer
 * return trolley step; either one is null if left unset.
 */
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetTrolleyForTransferReturnRequest : CustomRequest
    {
        public DespatchTrolleyPackDTO Trolley { get; set; }
        public ScanRequestDTO ScanRequest { get; set; }
    }
}
