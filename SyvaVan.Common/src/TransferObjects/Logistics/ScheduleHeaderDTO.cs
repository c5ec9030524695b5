/*
 * Schedule list row: route id and name, transfer points as one string, and a start time held as a
 * TimeSpan.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ScheduleHeaderDTO : TransferObject
    {
        public Guid RouteId { get; set; }

        public string RouteName { get; set; }

        public string TransferPoints { get; set; }

        public TimeSpan StartTime { get; set; }
    }
}
