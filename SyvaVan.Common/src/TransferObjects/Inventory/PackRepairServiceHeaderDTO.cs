/*
 * Adds no members of its own, and Clone on an instance of it returns a plain PackRepairServiceDTO.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackRepairServiceHeaderDTO :PackRepairServiceDTO
    {
    }
}
