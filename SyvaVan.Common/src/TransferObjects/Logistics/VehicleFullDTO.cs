/*
 * Vehicle record that adds loan and tachograph flags and a check type id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class VehicleFullDTO : VehicleDTO
    {
        public bool IsLoan { get; set; }

        public bool HasTachograph { get; set; }

        public Guid CheckTypeId { get; set; }
    }
}
