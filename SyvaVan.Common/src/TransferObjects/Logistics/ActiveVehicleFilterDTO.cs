/*
 * Filter for active vehicle queries: an inactive switch, optional site and transfer point ids, and
 * tracked entity statuses.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class ActiveVehicleFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }

        public Guid? TransferPointId { get; set; }

        /// <summary>
        /// The array has no initializer, so it is null unless a caller sets it.
        /// </summary>
        public TrackedEntityStatusEnum[] ActiveStatuses { get; set; }
    }
}
