/*
 * Adds a comment, a quantity and a duration string to the pack header shape.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class SSDPackHeaderDTO : PackHeaderDTO
    {
        public string Comment { get; set; }
        public int Quantity { get; set; }
        public string Duration { get; set; }
    }
}
