/*
 * One row of the minimum level report, setting a stock item's current StockLevel beside its
 * MinimumLevel, with its type, supplier and SKU, area, site and identifying codes.
 */
namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportMinimumLevelDTO : TransferObject
	{
		public string Description { get; set; }

		public string UniqueCode { get; set; }

		public string StockType { get; set; }

		public string SupplierName { get; set; }

		public string SupplierSKU { get; set; }

		public int StockLevel { get; set; }

		public int MinimumLevel { get; set; }

		public string AreaLocation { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		public string SiteName { get; set; }
	}
}
