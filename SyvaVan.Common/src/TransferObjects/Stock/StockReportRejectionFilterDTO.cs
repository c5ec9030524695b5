/*
 * Criteria for the rejection report: an optional date and time-of-day range, text matches on
 * description, codes and batch reference, Id lists for suppliers, area locations and rejection
 * reasons, and an optional site.
 */
using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockReportRejectionFilterDTO : ReportFilterTransferObject
	{
		public DateTime? DateFrom { get; set; }

		public DateTime? DateTo { get; set; }

		public TimeSpan? TimeFrom { get; set; }

		public TimeSpan? TimeTo { get; set; }

		/// <summary>
		/// Time-of-day bounds as tick counts, held beside the TimeSpan form of the same bounds.
		/// </summary>
		public long? TimeFromTicks { get; set; }

		public long? TimeToTicks { get; set; }

		public string Description { get; set; }

		public ReportFilterTypeEnum DescriptionFilterType { get; set; }

		public string UniqueCode { get; set; }

		public string ProductCode { get; set; }

		public string GS1Code { get; set; }

		public string BatchRef { get; set; }

		public List<Guid> SuppliersIds { get; set; }

		public List<Guid> StockAreaLocationIds { get; set; }

		public List<Guid> RejectionReasonIds { get; set; }

		//Site location filter
		public Guid? SiteLocationId { get; set; }
		
	}
}
