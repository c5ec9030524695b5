/*
 * Carries one active vehicle with its registration, route, driver and phone, when the route
 * started, its last and current job names, and the trolleys it holds as ActiveVehicleTrolleyDTO
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ActiveVehicleDTO : TransferObject
    {
        public string Registration { get; set; }

        public string Route { get; set; }

        public string DriverName { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime RouteStarted { get; set; }

        public string LastJobName { get; set; }

        public string CurrentJobName { get; set; }

        public List<ActiveVehicleTrolleyDTO> Trolleys { get; set; }

        /// <summary>
        /// Counts Trolleys on each read and returns 0 when the list is null, so callers need no
        /// null check of their own.
        /// </summary>
        public int TrolleyCount
        {
            get
            {
                if (Trolleys != null)
                    return Trolleys.Count();

                return 0;
            }
        }
    }
}
