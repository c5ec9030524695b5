/*
 * Reports progress on one job: the start, arrive and end times as strings, the contents actually
 * dropped off and picked up, and any skip reason with who requested the skip.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class JobProgressDTO : TransferObject
    {
        /// <summary>
        /// Both content lists start empty, so a job where nothing was moved holds empty lists
        /// rather than null.
        /// </summary>
        public JobProgressDTO()
        {
            this.ActualDropOff = new List<VehicleContentDTO>();
            this.ActualPickUp = new List<VehicleContentDTO>();
        }

        public Guid JobId { get; set; }
        public string StartDate { get; set; }
        public string ArriveDate { get; set; }
        public string EndDate { get; set; }
        public IList<VehicleContentDTO> ActualDropOff { get; set; }
        public IList<VehicleContentDTO> ActualPickUp { get; set; }
        public string SkipReason { get; set; }
        public string SkipRequestedBy { get; set; }
    }
}
