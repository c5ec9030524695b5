/*
 * Criteria for the despatch production summary: date and time bounds with two flags on how time
 * relates to date, id lists for the organisational levels, sites and categories, the lookups to
 * group and count by, and item type and credit options.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchProductionSummaryFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        public Nullable<DateTime> DateFrom { get; set; }
        public Nullable<DateTime> DateTo { get; set; }
        public Nullable<TimeSpan> TimeFrom { get; set; }
        public Nullable<TimeSpan> TimeTo { get; set; }
        public Nullable<long> TimeFromTicks { get; set; }
        public Nullable<long> TimeToTicks { get; set; }
        /// <summary>
        /// Two independent bools with no check between them, so both may be true, or both false, at
        /// the same time.
        /// </summary>
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }

        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> CostCentreIds { get; set; }
        public List<Guid> BudgetHolderIds { get; set; }
        public List<Guid> Level1Ids { get; set; }
        public List<Guid> Level2Ids { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
        public ReportFilterLookupsEnum SummaryGroup { get; set; }
        public ReportFilterLookupsEnum SummaryCount { get; set; }
        public Boolean IncludeAllItemTypes { get; set; }
        /// <summary>
        /// Nullable bool, so it has three states: null, true or false.
        /// </summary>
        public bool? IsCredit { get; set; }

        #endregion Properties
    }
}
