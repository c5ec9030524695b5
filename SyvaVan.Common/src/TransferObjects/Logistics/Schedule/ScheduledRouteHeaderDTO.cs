/*
 * Describes scheduled routes for a schedule view. Each route header lists its stops as
 * ScheduledStopHeaderDTO entries, each with a code, position, name and job type. A header also
 * carries state flags, start and end dates, and route, vehicle and schedule Ids. An optional
 * RouteStatus is turned into display text by RouteStatusDisplayName.
 */
using System.Collections.Generic;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics.Schedule
{
    public class ScheduledStopHeaderDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public JobTypeEnum JobType { get; set; }
    }

    public class ScheduledRouteHeaderDTO : TransferObject
    {
        public Guid ScheduleId { get; set; }
        public string ScheduleDate { get; set; }
        public bool IsInProgress { get; set; }
        public bool IsComplete { get; set; }
        public bool IsAbandoned { get; set; }
        public List<ScheduledStopHeaderDTO> TransferPoints { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Nullable and held apart from IsInProgress, IsComplete and IsAbandoned; nothing in this
        /// class keeps the flags and the status in agreement.
        /// </summary>
        public RouteStatusEnum? RouteStatus { get; set; }
        public Guid RouteId { get; set; }
        public Guid VehicleId { get; set; }
        public bool IsCollectionOnlyRoute { get; set; }

        public string RouteStatusDisplayName
        {
            get
            {
                // A null status, or any value outside the four listed cases, falls through to the
                // empty string. For example, PendingStart gives "Route Despatched" and Completed
                // gives "Route Completed".
                if (RouteStatus != null)
                {
                    switch (RouteStatus)
                    {
                        case RouteStatusEnum.PendingStart:
                            return "Route Despatched";
                        case RouteStatusEnum.InProgress:
                            return "Route In Progress";
                        case RouteStatusEnum.Abandoned:
                            return "Route Abandoned";
                        case RouteStatusEnum.Completed:
                            return "Route Completed";
                    }
                }

                return "";
            }
        }
    }
}
