/*
 * One row of the rejection report: when the rejection was created, the stock item's codes and
 * description, supplier and SKU, reference, area, quantity and rejection reason text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportRejectionDTO : TransferObject
	{
		public DateTime CreatedDate { get; set; }

		public string Description { get; set; }

		public string ProductCode { get; set; }

		public string UniqueCode { get; set; }

		public string GS1Code { get; set; }

		public string SupplierName { get; set; }

		public string SupplierSKU { get; set; }

		public string ReferenceNo { get; set; }

		public string AreaLocation { get; set; }

		public int Quantity { get; set; }

		public string RejectionReason { get; set; }
	}
}
