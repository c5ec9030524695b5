/*
 * Edit form of a processing band, adding its site location id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class TraySetProcessingBandFullDTO : TraySetProcessingBandDTO
    {
        public Guid SiteLocationId { get; set; }
    }   
}
