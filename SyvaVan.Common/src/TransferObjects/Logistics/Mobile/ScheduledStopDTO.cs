/*
 * Describes one stop on a route: its name, Order, type, drop-off, pick-up and cancel flags, ETA
 * and duration in minutes, phone, expected transfer point code, and a manual-add flag. It also
 * carries the expected contents and the SLABefore and SLAAfter values.
 */
using System.Collections.Generic;
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ScheduledStopDTO : TransferObject
    {
        public string Name { get; set; }
        public int Order { get; set; }
        public string Type { get; set; }
        public bool IsDropOff { get; set; }
        public bool IsPickUp { get; set; }
        public bool IsCancelled { get; set; }
        public int ETAInMins { get; set; }
        public int DurationInMins { get; set; }
        public string PhoneNumber { get; set; }
        public string ExpectedTPUniqueCode { get; set; }
        public bool ManuallyAdded { get; set; }
        /// <summary>
        /// Unlike the lists on ScheduledRouteDTO, these two have no constructor setting them, so
        /// they are null until assigned.
        /// </summary>
        public IList<VehicleContentDTO> ExpectedDropOff { get; set; }
        public IList<VehicleContentDTO> ExpectedPickUp { get; set; }
        public int SLABefore { get; set; }
        public int SLAAfter { get; set; }
    }
}
