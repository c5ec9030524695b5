/*
 * Carries one pack position change for a non-conformance: the lot, the original and new parent
 * Ids, and the new tracked status.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformancePackPositionChangeDTO : TransferObject
    {
        public int Lot { get; set; }

        public Guid? NewParentId { get; set; }

        public TrackedEntityStatusEnum NewStatus { get; set; }

        public Guid? OriginalParentId { get; set; }
    }
}
