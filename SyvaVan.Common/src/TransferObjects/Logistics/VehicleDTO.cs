/*
 * Defines the vehicle fields shared by vehicle transfer objects in an abstract VersionedObject
 * base: registration, make, model, vehicle and maximum weight, and tracked status.
 * VehicleHeaderDTO is the sealed list-row form, and it adds status text, loan and tachograph flags
 * and the check type name.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public abstract class VehicleDTO : VersionedObject
    {
        public string Registration { get; set; }
        public string Make { get; set; }
        public string VehicleModel { get; set; }
        public decimal VehicleWeight { get; set; }
        public decimal MaximumWeight { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
    }

    public sealed class VehicleHeaderDTO : VehicleDTO
    {
        public string StatusDesc { get; set; }
        public bool IsLoan { get; set; }
        public bool RequiresTachograph { get; set; }
        public string CheckTypeName { get; set; }
    }
}
