/*
 * Result of one scan: the code and description, a failure reason, and an optional lot number,
 * quantity and pack detail Id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ScanDTO : TransferObject
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string ScanFailureReason { get; set; }
        public int? LotNumber { get; set; }
        public int? Quantity { get; set; }
        public Guid? PackDetailId { get; set; }
    }
}
