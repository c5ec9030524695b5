/*
 * Narrows a packs-in-area grid query by an optional site and module and can leave out locked
 * packs.
 */
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PacksInAreaGridFilterDTO : FilterTransferObject
    {
        public Guid? SiteLocationId { get; set; }

        public ModuleEnum? Module { get; set; }

        public bool ExcludeLockedPacks { get; set; }
    }
}
