/*
 * Describes a stock batch from a supplier with its batch number, expiry date and active flag. The
 * expiry date is required and cannot be null.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
	public sealed class SoftPackItemBatchDTO : TransferObject
	{
		public Guid StockId { get; set; }
		public Guid SupplierId { get; set; }
	    public String SupplierName { get; set; }
	    public String BatchNumber { get; set; }
		public DateTime ExpiryDate { get; set; }

		public Boolean IsActive { get; set; }
	}
}
