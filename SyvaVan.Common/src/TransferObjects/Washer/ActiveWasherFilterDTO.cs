/*
 * Filter for listing active washers by site, tunnel kind and tracked statuses, optionally
 * including inactive ones.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using SyvaVan.Common.Enums;

    public sealed class ActiveWasherFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }

        public bool IsTunnel { get; set; }

        public TrackedEntityStatusEnum[] ActiveStatuses { get; set; }
    }
}
