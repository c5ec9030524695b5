/*
 * Restricts a tray set band search to one site location.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class TraySetProcessingBandFilterDTO : FilterTransferObject
    {
        public Guid SiteLocationId { get; set; }
    }
}
