/*
 * Carries one PackPriorityEnum value on top of the base transfer fields.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Enums;

    public class PackPriorityDTO : TransferObject
    {
        public PackPriorityEnum PriorityType { get; set; }
    }
}
