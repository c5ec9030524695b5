/*
 * Summarises the next scheduled job: an optional estimated due time, the vehicle registration, its
 * driver and phone, and the trolley drop-off count.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class NextScheduledJobDTO : TransferObject
    {
        public TimeSpan? EstimatedDueTime { get; set; }

        public string VehicleRegistration { get; set; }

        public string DriverName { get; set; }

        public string PhoneNumber { get; set; }

        public int TrolleyDropOffCount { get; set; }
    }
}
