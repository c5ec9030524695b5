/*
 * Describes an onward transfer: the target and sending point ids, an optional invoice id, the
 * requestor's name, and the pack tracking entries involved.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferTransferDTO : VersionedObject
    {
        public Guid TransferTransferPointId { get; set; }
        public Guid SendingTransferPointId { get; set; }
        public Guid? InvoiceId { get; set; }
        public string Requestor { get; set; }

        public List<PackTrackingTransferTransferDTO> TransferPackTracking { get; set; }
    }
}
