/*
 * Criteria for the receive summary report: an optional date and time-of-day range, text matches on
 * description and codes, a site and optional area, and stock process statuses.
 */
using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{

	public sealed class StockReportReceiveSummaryFilterDTO : ReportFilterTransferObject
	{
		public DateTime? DateFrom { get; set; }

		public DateTime? DateTo { get; set; }

		public string Description { get; set; }
		
		public ReportFilterTypeEnum DescriptionFilterType { get; set; }

		public string UniqueCode { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		/// <summary>
		/// List of StockProcessStatusEnum values the report filters on.
		/// </summary>
		public List<StockProcessStatusEnum> Statutes { get; set; }

		public TimeSpan? TimeFrom { get; set; }

		public TimeSpan? TimeTo { get; set; }

		public long? TimeFromTicks { get; set; }

		public long? TimeToTicks { get; set; }

		public Guid SiteLocationId { get; set; }

		public Guid? AreaLocationId { get; set; }
	}
}
