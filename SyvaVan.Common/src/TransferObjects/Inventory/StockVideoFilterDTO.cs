/*
 * Holds the criteria for searching stock videos by one stock id or a list of them, the stock code
 * and description, and the title.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockVideoFilterDTO : FilterTransferObject
    {
        public Guid? StockId { get; set; }
        public List<Guid> StockIds { get; set; }
        public string StockCode { get; set; }
        public string StockDescription { get; set; }
        public string Title { get; set; }
    }
}
