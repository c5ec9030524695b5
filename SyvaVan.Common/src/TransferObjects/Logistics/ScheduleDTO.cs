/*
 * Schedule for a route: optional start and end dates, one flag per weekday, an optional start time
 * and an effective date.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ScheduleDTO : VersionedObject
    {
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// The seven day flags are independent, so any mix, including none, can be set; nothing in
        /// this class checks them.
        /// </summary>
        public bool IsMonday { get; set; }

        public bool IsTuesday { get; set; }

        public bool IsWednesday { get; set; }

        public bool IsThursday { get; set; }

        public bool IsFriday { get; set; }

        public bool IsSaturday { get; set; }

        public bool IsSunday { get; set; }

        public DateTime? StartTime { get; set; }

        public Guid? RouteId { get; set; }

        public DateTime? EffectiveDate { get; set; }
    }
}
