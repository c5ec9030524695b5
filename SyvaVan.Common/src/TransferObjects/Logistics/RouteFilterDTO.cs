/*
 * Paged route filter with an inactive switch and an optional site id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class RouteFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns true whatever the other fields hold, so route queries are paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }
    }
}
