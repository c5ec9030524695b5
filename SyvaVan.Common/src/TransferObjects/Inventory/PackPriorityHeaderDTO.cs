/*
 * Adds a free-text comment to the pack header shape.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackPriorityHeaderDTO : PackHeaderDTO
    {
        public string Comment { get; set; }
    }
}
