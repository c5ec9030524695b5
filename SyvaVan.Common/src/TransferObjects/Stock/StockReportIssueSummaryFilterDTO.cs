/*
 * Criteria for the issue summary report: an optional date and time-of-day range, text matches on
 * description and codes, a site, sent-from and sent-to location lists, and whether rows split by
 * location.
 */
using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportIssueSummaryFilterDTO : ReportFilterTransferObject
	{
		public DateTime? DateFrom { get; set; }

		public DateTime? DateTo { get; set; }

		public string Description { get; set; }

		public ReportFilterTypeEnum DescriptionFilterType { get; set; }

		public string UniqueCode { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		public TimeSpan? TimeFrom { get; set; }

		public TimeSpan? TimeTo { get; set; }

		/// <summary>
		/// Time-of-day bounds as tick counts, held beside the TimeSpan form above.
		/// </summary>
		public long? TimeFromTicks { get; set; }

		public long? TimeToTicks { get; set; }

		public Guid SiteLocationId { get; set; }

		public List<Guid> SentFromLocationIds { get; set; }

		public List<Guid> SentToLocationIds { get; set; }

		public bool SplitByLocation { get; set; }
	}
}
