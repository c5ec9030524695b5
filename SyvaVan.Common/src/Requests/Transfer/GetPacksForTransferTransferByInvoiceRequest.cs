/*
 * Like the receive-by-invoice request, but also sends the workstation's transfer point id along
 * with the reference code.
 */
using System;

namespace SyvaVan.Common.Requests.Transfer
{
    public class GetPacksForTransferTransferByInvoiceRequest : CustomRequest
    {
        public string ReferenceCode { get; set; }
        public Guid WorkstationTransferPointId { get; set; }
    }
}
