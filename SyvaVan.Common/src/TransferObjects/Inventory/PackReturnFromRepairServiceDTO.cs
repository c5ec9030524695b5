/*
 * A pack row for returning items from repair service. It holds the record ID, type, sent location,
 * reason, return comment and cost.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{   // DTO for Fetching Return from Repair Service records
    public sealed class PackReturnFromRepairServiceDTO : VersionedObject
    {    
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The ID of the repair service record this return belongs to.
        /// </summary>
        public Guid PackRepairServiceId { get; set; }
        public RepairServiceTypeEnum Type { get; set; }
        public string SentLocation { get; set; }
        public string Reason { get; set; }
        public string ReturnComment { get; set; }
        public decimal Cost { get; set; }
    }
}
