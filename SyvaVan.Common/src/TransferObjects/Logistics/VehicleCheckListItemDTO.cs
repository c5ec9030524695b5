/*
 * Definition of a check list item, with its position type and data type carried as strings rather
 * than enums.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckListItemDTO : TransferObject
    {
        public string PositionType { get; set; }

        public string DataType { get; set; }

        public bool IsOptional { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}
