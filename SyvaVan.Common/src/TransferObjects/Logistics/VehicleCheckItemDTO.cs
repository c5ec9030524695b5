/*
 * Result of one check item: its order, name, optional flag, data type, checked state, raw value,
 * comment, defect and image flags, and a display value.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckItemDTO : TransferObject
    {
        public int Order { get; set; }

        public string CheckName { get; set; }

        public bool IsOptional { get; set; }

        public string DataType { get; set; }

        public bool IsChecked { get; set; }

        public string Value { get; set; }

        public string Comment { get; set; }

        public bool IsDefect { get; set; }

        public bool HasImages { get; set; }

        public string DisplayValue { get; set; }
    }
}
