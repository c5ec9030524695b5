/*
 * Holds optional type and size ids for instrument, limited-use and implant pack items. Every id is
 * a nullable Guid, so any of them may be left null.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public interface IPackItemTypeDependent
    {
        Guid? InstrumentPackItemTypeId { get; set; }
        Guid? LimitedUsePackItemTypeId { get; set; }
        Guid? InstrumentPackItemSizeId { get; set; }
        Guid? LimitedUsePackItemSizeId { get; set; }
        Guid? ImplantPackItemTypeId { get; set; }
        Guid? ImplantPackItemSizeId { get; set; }
    }
}
