/*
 * Requests setting the quantity of one stock item across the listed packs, with details of the
 * pack version change.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockQuantityBulkUpdateDTO : VersionedObject
    {
        public Guid StockId { get; set; }
        /// <summary>
        /// Plain int, so it reads 0 when not set.
        /// </summary>
        public int Quantity { get; set; }
        public List<Guid> PackIds { get; set; }
        public PackVersionChangeDTO PackVersionChange { get; set; }
    }
}
