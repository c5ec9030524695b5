/*
 * Holds one scheduled route for the mobile side. It carries the current vehicle and user, abandon,
 * despatch and swap flags, the stops, vehicle check progress and per-job progress, the route name,
 * and the due and actual start times as text.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ScheduledRouteDTO : TransferObject
    {
        /// <summary>
        /// All three lists start empty, so a route with no jobs or progress yet holds empty lists
        /// rather than null.
        /// </summary>
        public ScheduledRouteDTO()
        {
            this.Jobs = new List<ScheduledStopDTO>();
            this.VehicleCheckProgress = new List<VehicleCheckListEntryDTO>();
            this.JobProgress = new List<JobProgressDTO>();
        }

        public ScheduledRouteVehicleDTO CurrentVehicle { get; set; }
        public UserDTO CurrentUser { get; set; }
        public bool IsAbandoned { get; set; }
        public bool IsDespatchCompleted { get; set; }
        public bool IsSwapVehicle { get; set; }
        public IList<ScheduledStopDTO> Jobs { get; set; }
        public IList<VehicleCheckListEntryDTO> VehicleCheckProgress { get; set; }
        public IList<JobProgressDTO> JobProgress { get; set; }
        public string DueStartDate { get; set; }
        public string ActualStartDate { get; set; }
        public string Name { get; set; }
    }
}
