/*
 * Holds a pack with its items and a comment, using public fields instead of properties.
 */
using SyvaVan.Common.Enums;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackForItemActionDTO :PackWithIDDTO
    {
        public string Comment3;
        public IList<PackItemDTO> Items;
    }
}
