/*
 * One transfer point's totals in the wash area returns by location report, carrying the date range
 * used and a TypeList of per-lookup counts.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsByLocationTotalDTO : TransferObject
    {
        public ReportWashAreaReturnsByLocationTotalDTO() : base() { }

        /* Filter fields */
        public System.DateTime? FromDate { get; set; }
        public System.DateTime? ToDate { get; set; }

        public string TransferPointName { get; set; }
        public string CostCentreName { get; set; }
        public IList<ReportWashAreaReturnsByLocationTotalTypeDTO> TypeList { get; set; }
    }
}
