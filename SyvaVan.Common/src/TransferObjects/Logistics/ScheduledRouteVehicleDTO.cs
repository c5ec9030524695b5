/*
 * Describes the vehicle on a scheduled route: its registration and unique code, loan, tachograph
 * and on-route flags, its check type Id, the route Id if any, and an offline flag with the update
 * time as text.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ScheduledRouteVehicleDTO : TransferObject
    {
        public string Registration { get; set; }
        public bool IsLoan { get; set; }
        public bool HasTachograph { get; set; }
        public string UniqueCode { get; set; }
        public bool OnRoute { get; set; }
        public Guid CheckTypeId { get; set; }
        public Guid? ScheduledRouteId { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
