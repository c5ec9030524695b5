/*
 * A versioned request describing a pack sent for repair: an optional existing record id, a
 * description, the repair type, a reason, the destination location id and a decimal cost.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackSendToRepairServiceDTO : VersionedObject
    {
        public Guid? PackSendToRepairServiceId { get; set; }
        public string Description { get; set; }
        public RepairServiceTypeEnum Type { get; set; }
        public string Reason { get; set; }
        public Guid RepairServiceLocationId { get; set; }
        public decimal Cost { get; set; }

    }
}
