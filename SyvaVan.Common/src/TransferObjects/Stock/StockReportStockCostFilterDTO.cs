/*
 * Criteria for the stock cost report: Id lists for areas, suppliers and stock types, text matches
 * on description and codes with a match type for the description, and a site.
 */
using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{

	public sealed class StockReportStockCostFilterDTO : ReportFilterTransferObject
	{
		public List<Guid> AreaLocationIds { get; set; }

		public List<Guid> SupplierIds { get; set; }

		public List<Guid> StockTypeIds { get; set; }

		public string Description { get; set; }
		
		public ReportFilterTypeEnum DescriptionFilterType { get; set; }

		public string UniqueCode { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }
		
		public Guid SiteLocationId { get; set; }
	}
}
