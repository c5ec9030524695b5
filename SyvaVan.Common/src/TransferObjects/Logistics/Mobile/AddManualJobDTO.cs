/*
 * Requests a manual job on a route at a transfer point. It gives the expected pick-up and drop-off
 * item counts, the job's position on the route and its date as a string.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class AddManualJobDTO : TransferObject
    {
        public Guid RouteId { get; set; }
        public Guid TransferPointId { get; set; }
        public int ExpectedPickUpItems { get; set; }
        public int ExpectedDropOffItems { get; set; }
        public int Position { get; set; }
        public string Date { get; set; }
    }
}
