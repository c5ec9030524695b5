/*
 * Names the transfer point that receives packs and lists the pack tracking entries being received.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferReceiveDTO : VersionedObject
    {
        public Guid ReceiveTransferPointId { get; set; }

        public List<PackTrackingTransferReceiveDTO> ReceivePackTracking { get; set; }
    }
}
