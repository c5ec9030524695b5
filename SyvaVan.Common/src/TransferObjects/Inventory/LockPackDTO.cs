/*
 * A versioned request that sets or clears a pack's lock flag, with an optional comment, lot number
 * and reason id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class LockPackDTO : VersionedObject
    {
        public bool IsLocked { get; set; }
        public string Comment { get; set; }
        public int? LotNumber { get; set; }
        public Guid? ReasonId { get; set; }
    }
}
