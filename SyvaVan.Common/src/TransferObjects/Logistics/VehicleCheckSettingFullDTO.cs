/*
 * Full check setting, adding its site id and its check type id and name.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckSettingFullDTO : VehicleCheckSettingDTO
    {
        public Guid SiteLocationId { get; set; }

        public Guid VehicleCheckTypeId { get; set; }

        public string VehicleCheckTypeName { get; set; }
    }
}
