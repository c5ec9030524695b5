/*
 * Identifies a pack by its description, unique code and user code.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackIdDTO : TransferObject
    {
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
    }
}
