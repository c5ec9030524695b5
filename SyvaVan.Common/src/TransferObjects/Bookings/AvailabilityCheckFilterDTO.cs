/*
 * Restricts an availability check search to one site location.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class AvailabilityCheckFilterDTO : FilterTransferObject
    {
        public Guid SiteLocationId { get; set; }
    }
}
