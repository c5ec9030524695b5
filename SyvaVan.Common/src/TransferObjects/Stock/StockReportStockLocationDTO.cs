/*
 * One row of the stock location report: a stock item's batch, store and area location, quantity,
 * optional expiry date and identifying codes.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportStockLocationDTO : TransferObject
	{
		public string Description { get; set; }

		public string UniqueCode { get; set; }

		public string BatchReference { get; set; }

		public string StoreLocation { get; set; }
		public string AreaLocation { get; set; }
		public int Quantity { get; set; }

		public DateTime? ExpiryDate { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }
	}
}
