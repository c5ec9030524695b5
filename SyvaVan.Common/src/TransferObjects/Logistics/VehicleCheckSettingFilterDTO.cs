/*
 * Filter for check settings by inactive switch, optional site, position type and check type id.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class VehicleCheckSettingFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }

        public VehicleCheckPositionTypeEnum PositionType { get; set; }

        /// <summary>
        /// Not nullable, so it holds Guid.Empty when it is not set.
        /// </summary>
        public Guid VehicleCheckTypeId { get; set; }
    }
}
