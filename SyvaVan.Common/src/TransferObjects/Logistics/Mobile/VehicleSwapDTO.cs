/*
 * Requests a vehicle swap on one scheduled route, with a comment.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class VehicleSwapDTO : TransferObject
    {
        public Guid ScheduledRouteId { get; set; }
        public string Comment { get; set; }
    }
}
