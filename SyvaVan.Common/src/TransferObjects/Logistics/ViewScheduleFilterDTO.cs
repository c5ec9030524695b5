/*
 * Paged filter for the schedule view by optional date and site.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ViewScheduleFilterDTO : ActivateFilterObject
    {
        /// <summary>
        /// Returns true, so results come back paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public DateTime? Date { get; set; }

        public Guid? SiteLocationId { get; set; }
    }
}
