/*
 * One group of the despatch production summary: the group name, optional date bounds, the transfer
 * point, cost centre, budget holder and level names, and lists of per-type totals.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchProductionSummaryDTO : TransferObject
    {
        #region Properties

        public String SummaryGroupName { get; set; }
        public Nullable<DateTime> FromDate { get; set; }
        public Nullable<DateTime> ToDate { get; set; }
        public String TransferPointName { get; set; }
        public String CostCentreName { get; set; }
        public String BudgetHolderName { get; set; }
        public String Level1Name { get; set; }
        public String Level2Name { get; set; }
        public IList<ReportDespatchProductionSummaryTypeDTO> TypeList { get; set; }
        /// <summary>
        /// Uses the same row type as TypeList but is kept as a separate list. Both lists start
        /// null.
        /// </summary>
        public IList<ReportDespatchProductionSummaryTypeDTO> ZeroCountTypeList { get; set; }

        #endregion Properties
    }
}
