/*
 * Criteria for the expiring stock report: an optional expiry cut-off, a site and optional area,
 * text matches on description and codes, and flags for all areas and stock without expiry.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportExpiringStockFilterDTO : ReportFilterTransferObject
	{
		public DateTime? ExpiryBy { get; set; }

		public Guid? AreaLocationId { get; set; }

		public Guid SiteLocationId { get; set; }

		public string Description { get; set; }

		public ReportFilterTypeEnum DescriptionFilterType { get; set; }

		public string UniqueCode { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		public bool IncludeAllAreaLocation { get; set; }

		public bool ShowStockWithoutExpiry { get; set; }
	}
}
