/*
 * Extends PackDTO with optional item type and size ids for instrument, limited-use and implant
 * items, and implements IPackItemTypeDependent.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackWithIDDTO : PackDTO, IPackItemTypeDependent
    {
        public Guid? InstrumentPackItemTypeId { get; set; }
        public Guid? LimitedUsePackItemTypeId { get; set; }
        public Guid? InstrumentPackItemSizeId { get; set; }
        public Guid? LimitedUsePackItemSizeId { get; set; }
        public Guid? ImplantPackItemTypeId { get; set; }
        public Guid? ImplantPackItemSizeId { get; set; }
    }
}
