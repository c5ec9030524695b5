/*
 * Paged vehicle check filter by vehicle ids, defect flag, site and scheduled route.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Has no initializer, so it is null unless a caller supplies ids.
        /// </summary>
        public List<Guid> VehicleIds { get; set; }

        /// <summary>
        /// A plain bool, so it always carries a value and has no unset state, unlike the nullable
        /// ids.
        /// </summary>
        public bool HasDefect { get; set; }

        public Guid? SiteLocationId { get; set; }

        public Guid? ScheduledRouteId { get; set; }
    }
}
