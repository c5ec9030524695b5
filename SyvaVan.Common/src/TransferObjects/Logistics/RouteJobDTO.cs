/*
 * One job on a route, with its type, optional transfer point, optional ETA, duration and order
 * within the route.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class RouteJobDTO : VersionedObject
    {
        public JobTypeEnum JobType { get; set; }

        public Guid? TransferPointId { get; set; }

        public string TransferPointName { get; set; }

        public int? ETAInMins { get; set; }

        public int DurationInMins { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Adds ETAInMins to DurationInMins, treating a missing ETA as zero: an ETA of 15 and a
        /// duration of 10 give 25, while no ETA and a duration of 10 give 10.
        /// </summary>
        public int TotalDuration
        {
            get
            {
                if (ETAInMins.HasValue)
                {
                    return ETAInMins.Value + DurationInMins;
                }
                return DurationInMins;
            }
        }
    }
}
