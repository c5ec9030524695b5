/*
 * Groups four transfer receive responses: one pack scan result, a list result for a scanned
 * invoice, a list result for a trolley, and foreign key items.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferReceiveScannedPackResponse : CustomResponse
    {
        public ScanPackTransferReceiveDTO ScanPackResult { get; set; }
    }

    public sealed class TransferReceiveScannedInvoiceResponse : CustomResponse
    {
        public ScanPackTransferReceiveListDTO Results { get; set; }
    }

    public sealed class TransferReceiveTrolleyResponse : CustomResponse
    {
        public ScanPackTransferReceiveTrolleyListDTO Results { get; set; }
    }

    public sealed class NvalneNixablePacksTransferReceiveResponse : EntityListResponse<ForeignKeyItem>
    {
        /// <summary>
        /// Separate from the inherited Entities list; both stay null until assigned.
        /// </summary>
        public IList<ForeignKeyItem> Trolleys { get; set; }
    }
}
