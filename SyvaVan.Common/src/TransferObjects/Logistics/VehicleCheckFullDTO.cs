/*
 * Vehicle check with its item results; the constructor starts VehicleCheckItems as an empty list,
 * not null.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class VehicleCheckFullDTO : VehicleCheckDTO
    {
        public VehicleCheckFullDTO()
        {
            VehicleCheckItems = new List<VehicleCheckItemDTO>();
        }

        public List<VehicleCheckItemDTO> VehicleCheckItems { get; set; }
    }
}
