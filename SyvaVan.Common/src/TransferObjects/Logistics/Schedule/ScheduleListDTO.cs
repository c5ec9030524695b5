/*
 * Holds a list of route headers together with the DaysBefore and DaysAfter counts.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Schedule
{
    public class ScheduleListDTO : TransferObject
    {
        public int DaysBefore { get; set; }
        public int DaysAfter { get; set; }
        public List<ScheduledRouteHeaderDTO> Routes { get; set; }
    }
}
