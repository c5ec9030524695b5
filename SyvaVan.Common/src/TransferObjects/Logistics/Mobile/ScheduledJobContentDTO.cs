/*
 * Links a job and a vehicle under a unique code, with an offline flag and the update time as text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ScheduledJobContentDTO : TransferObject
    {
        public Guid JobId { get; set; }
        public string UniqueCode { get; set; }
        public Guid VehicleId { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
