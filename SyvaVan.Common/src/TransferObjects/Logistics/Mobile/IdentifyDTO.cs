/*
 * Result of identifying a scanned code: a Type string plus slots for a trolley, an item and a
 * transfer point.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class IdentifyDTO : TransferObject
    {
        public string Type { get; set; }
        public TrolleyDTO Trolley { get; set; }
        public ItemDTO Item { get; set; }
        public LicensedTransferPointDTO TransferPoint { get; set; }
    }
}
