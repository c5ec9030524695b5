/*
 * Links a soft pack to a stock item with a quantity, batch, linen, cycle and sort order. The Guid
 * links hold Guid.Empty when unset.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class SoftPackItemDTO : TransferObject
    {
        public Guid SoftPackId { get; set; }

        public Guid StockId { get; set; }

        public Int64 Quantity { get; set; }

        public Guid SoftPackItemBatchId { get; set; }
        public Guid LinenId { get; set; }
        public Int32 Cycle { get; set; }
        public Int32 SortOrder { get; set; }
    }
}
