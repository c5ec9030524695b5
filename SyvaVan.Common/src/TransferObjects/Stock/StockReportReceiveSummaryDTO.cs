/*
 * One row of the receive summary report: a stock item's codes, reference number, from and to
 * areas, quantity, when and by whom it was created, and an event description.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportReceiveSummaryDTO : TransferObject
	{
		public string Description { get; set; }

		public string UniqueCode { get; set; }

		public string ReferenceNo { get; set; }

		public string FromAreaLocation { get; set; }
		public string ToAreaLocation { get; set; }

		public int Quantity { get; set; }

		public DateTime CreationDate { get; set; }

		public string CreatedBy { get; set; }

		public string EventDescription { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }
	}
}
