/*
 * Holds the criteria for the theatre item use report: a date range, an item code, a lot number and
 * a list of theatre ids.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreItemUseFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string ItemCode { get; set; }
        public string LotNumber { get; set; }
        /// <summary>
        /// The lot number is kept both as text and as a nullable int.
        /// </summary>
        public int? LotNumberNumeric { get; set; }
        public List<Guid> TheatreIds { get; set; }
    }
}
