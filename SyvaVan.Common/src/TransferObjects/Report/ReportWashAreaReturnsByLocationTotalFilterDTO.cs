/*
 * Filter criteria for the wash area returns by location report: date and time bounds and lists of
 * theatres, transfer points, cost centres, budget holders, two location levels, processing sites
 * and categories.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsByLocationTotalFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public Int64? TimeFromTicks { get; set; }
        public Int64? TimeToTicks { get; set; }
        /// <summary>
        /// No constructor is declared, so each list is null until it is set.
        /// </summary>
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> BudgetHolderIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
    }
}
