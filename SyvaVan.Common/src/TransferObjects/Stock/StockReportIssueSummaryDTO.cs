/*
 * One row of the issue summary report: a stock item's codes, supplier and SKU, the from and to
 * areas, quantity and charges, with two totals computed from the charges.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportIssueSummaryDTO : TransferObject
	{		
		public string Description { get; set; }

		public string Code { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		public string SupplierDescription { get; set; }

		public string SupplierSKU { get; set; }

		public string FromAreaLocationName { get; set; }

		public string ToAreaLocationName { get; set; }

		public Guid ToAreaLocationId { get; set; }

		public int Quantity { get; set; }

		public decimal DeliveryCharge { get; set; }

		public decimal ExtraCharge { get; set; }

		public decimal ConsumableCharge { get; set; }

		public decimal Labour { get; set; }

		public decimal VAT { get; set; }

		/// <summary>
		/// Adds the four charges without VAT, e.g. 5 + 2 + 1 + 10 = 18; Total then adds VAT, so a
		/// VAT of 3.6 gives 21.6.
		/// </summary>
		public decimal TotalExVAT { get { return DeliveryCharge + ExtraCharge + ConsumableCharge + Labour; } }

		public decimal Total { get { return TotalExVAT + VAT; } }
	}
}
