/*
 * Carries one row of a despatch stock summary: a transfer point by Id and name, a stock item with
 * its codes and description, and an int quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchStockSummaryDTO : TransferObject
    {
        public Guid TransferPointId { get; set; }
        public string TransferPointName { get; set; }

        public Guid StockId { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockUserCode { get; set; }
        public string StockDescription { get; set; }
        public int Quantity { get; set; }
    }
}
