/*
 * One row of the stock cost report, giving a stock item's store and area location, supplier, type,
 * quantity and unit cost.
 */
namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportStockCostDTO : TransferObject
	{
		public string Description { get; set; }

		public string UniqueCode { get; set; }

		public string StoreLocation { get; set; }

		public int Quantity { get; set; }

		public decimal Cost { get; set; }

		public string AreaLocation { get; set; }
		public string Supplier { get; set; }
		public string StockType { get; set; }
		public string ProductCode { get; set; }
		public string GS1Code { get; set; }

		/// <summary>
		/// Unit Cost times Quantity, e.g. 2.50 × 4 = 10.00.
		/// </summary>
		public decimal TotalCost { get { return Cost * Quantity; } }
	}
}
