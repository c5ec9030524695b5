/*
 * Describes one piece of vehicle content: its barcode, type, code and description, priority, loan
 * set and heavy flags, and its destination with its unique code. It also holds the scheduled job
 * the content is expected on and flags for SSD return, pick-up allowed and empty.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class VehicleContentDTO : TransferObject
    {
        public string Barcode { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool HasPriorities { get; set; }
        public bool LoanSets { get; set; }
        public string Destination { get; set; }
        public string DestinationUniqueCode { get; set; }
        public bool IsHeavy { get; set; }
        public Guid ExpectedScheduledJobId { get; set; }
        public bool IsReturnToSSD { get; set; }
        public bool IsPickUpAllowed { get; set; }
        public bool IsEmpty { get; set; }
    }
}
