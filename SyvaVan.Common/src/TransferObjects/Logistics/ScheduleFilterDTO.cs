/*
 * Paged schedule filter by transfer point, site and an optional date, with DaysBefore and
 * DaysAfter counts and switches for started and already despatched schedules.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ScheduleFilterDTO : ActivateFilterObject
    {
        /// <summary>
        /// Returns true, so schedule queries are paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public Guid? TransferPointId { get; set; }

        public Guid? SiteLocationId { get; set; }

        public DateTime? ForDate { get; set; }

        /// <summary>
        /// DaysBefore and DaysAfter are plain ints that default to 0.
        /// </summary>
        public int DaysBefore { get; set; }

        public int DaysAfter { get; set; }

        public bool IncludeStarted { get; set; }

        public bool ExcludeAlreadyDespatched { get; set; }
    }
}
