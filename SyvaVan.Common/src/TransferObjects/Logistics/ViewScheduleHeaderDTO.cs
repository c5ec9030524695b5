/*
 * One route row of the schedule view: route name and status, vehicle, driver and phone, and its
 * stops split into an optional StartStop, the middle Stops list and an optional EndStop. Computed
 * properties derive the full stop sequence, the stops to show, and a status caption from these
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ViewScheduleHeaderDTO : TransferObject
    {
        public ViewScheduleHeaderDTO()
        {
            // Stops must stay non-null: StopsProgress passes it to AddRange and StopsWithoutBreaks
            // filters it, and both throw on null.
            Stops = new List<ViewScheduleStopHeaderDTO>();
        }

        public string RouteName { get; set; }

        public RouteStatusEnum? RouteStatus { get; set; }

        public TimeSpan? DepartSSD { get; set; }

        public ViewScheduleStopHeaderDTO StartStop { get; set; }

        public List<ViewScheduleStopHeaderDTO> Stops { get; set; }

        public ViewScheduleStopHeaderDTO EndStop { get; set; }

        public string VehicleRegistration { get; set; }

        public string DriverName { get; set; }

        public string PhoneName { get; set; }

        public string PhoneNumber { get; set; }

        public bool InProgress { get; set; }

        public Guid? ScheduledRouteId { get; set; }

        /// <summary>
        /// Builds a new list on every read: StartStop if set, then Stops in order, then EndStop if
        /// set, so two middle stops plus both ends give four items.
        /// </summary>
        public List<ViewScheduleStopHeaderDTO> StopsProgress
        {
            get
            {
                var stops = new List<ViewScheduleStopHeaderDTO>();

                if (StartStop != null)
                {
                    stops.Add(StartStop);
                }

                stops.AddRange(Stops);

                if (EndStop != null)
                {
                    stops.Add(EndStop);
                }

                return stops;
            }
        }

        /// <summary>
        /// Keeps only middle stops whose HideInSchedule is false; StartStop and EndStop are never
        /// included.
        /// </summary>
        public List<ViewScheduleStopHeaderDTO> StopsWithoutBreaks
        {
            get
            {
                return Stops.Where(x => !x.HideInSchedule).ToList();
            }
        }

        public string RouteStatusDisplayName
        {
            get
            {
                // A null status or any status not listed below returns an empty string.
                switch (RouteStatus)
                {
                    case RouteStatusEnum.PendingStart:
                        return "Route Despatched";
                    case RouteStatusEnum.InProgress:
                        return "Route In Progress";
                    case RouteStatusEnum.Abandoned:
                        return "Route Cancelled";
                    case RouteStatusEnum.Completed:
                        return "Route Completed";
                    default:
                        return String.Empty;
                }
            }
        }
    }
}
