/*
 * Ties a pack item id to a quantity, a batch number and a lot number.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class LotItemBatchDTO : TransferObject
    {
        public Guid PackItemId { get; set; }
        public long Quantity { get; set; }
        public string BatchNumber { get; set; }
        public int Lot { get; set; }
    }
}
