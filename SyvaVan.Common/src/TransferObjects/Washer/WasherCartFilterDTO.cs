/*
 * Filter for washer carts by site, name and a list of statuses, optionally including inactive
 * carts.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WasherCartFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }

        public string Name { get; set; }

        public List<TrackedEntityStatusEnum> StatusList { get; set; }
    }
}
