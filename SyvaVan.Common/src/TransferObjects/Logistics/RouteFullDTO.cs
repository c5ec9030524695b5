/*
 * Full route record: start and end site ids, start, return and end durations, the current last job
 * order and the job list.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class RouteFullDTO : RouteDTO
    {
        public Guid SiteLocationId { get; set; }

        public Guid EndSiteLocationId { get; set; }

        public int StartDuration { get; set; }

        public int ReturnDuration { get; set; }

        public int EndDuration { get; set; }

        public int CurrentLastJobOrder { get; set; }

        /// <summary>
        /// Has no initializer, so Jobs is null until set.
        /// </summary>
        public List<RouteJobDTO> Jobs { get; set; }
    }
}
