/*
 * Carries a route start from the mobile side: the date and status as strings plus the vehicle and
 * user Ids. RouteStatus maps Status onto RouteStatusEnum.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
	public class StartRouteDTO : TransferObject
    {
        public string Date { get; set; }
        public string Status { get; set; }
        public Guid VehicleId { get; set; }
        public Guid UserId { get; set; }

        public RouteStatusEnum RouteStatus
        {
            get
            {
                // Uses the same mapping as CompleteRouteDTO.RouteStatus: case is ignored, any
                // unlisted text gives PendingStart, and a null Status throws from ToLower.
                switch (Status.ToLower())
                {
                    case "inprogress":
                        return RouteStatusEnum.InProgress;
                    case "abandoned":
                        return RouteStatusEnum.Abandoned;
                    case "completed":
                        return RouteStatusEnum.Completed;
                    case "pendingstart":
                        return RouteStatusEnum.PendingStart;
                    default:
                        return RouteStatusEnum.PendingStart;
                }
            }
        }
    }
}
