/*
 * Filter for stock image queries by a single stock Id, a list of stock Ids, stock code,
 * description or image name.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Stock
{

	public sealed class StockImageFilterDTO : FilterTransferObject
	{
		public Guid? StockId { get; set; }
		public List<Guid> StockIds { get; set; }
		public string StockCode { get; set; }
		public string StockDescription { get; set; }

		public string ImageName { get; set; }
	}
}
