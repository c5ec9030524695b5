/*
 * Query criteria for listing active autoclaves, narrowed by site, by a set of tracked statuses and
 * by whether inactive ones are included.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class ActiveAutoclaveFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }
        public TrackedEntityStatusEnum[] ActiveStatuses { get; set; }
    }
}
