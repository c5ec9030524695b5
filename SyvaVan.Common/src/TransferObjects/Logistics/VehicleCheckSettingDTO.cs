/*
 * Abstract base for a vehicle check setting: its order, input data type, description, optional
 * flag and position type.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public abstract class VehicleCheckSettingDTO : VersionedObject
    {
        public int Order { get; set; }

        public InputFieldDataTypeEnum DataType { get; set; }

        public string Description { get; set; }

        public bool IsOptional { get; set; }

        public VehicleCheckPositionTypeEnum PositionType { get; set; }
    }
}
