/*
 * Criteria for the work order history report: date and time bounds, pack codes, a description with
 * its ReportFilterTypeEnum match type, a quantity, a processed flag, and id lists for transfer
 * points, processing sites and operators. Unset nullables and lists stay null.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWorkOrderHistoryFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        public Nullable<DateTime> DateFrom { get; set; }
        public Nullable<DateTime> DateTo { get; set; }
        public Nullable<TimeSpan> TimeFrom { get; set; }
        public Nullable<TimeSpan> TimeTo { get; set; }
        public Nullable<long> TimeFromTicks { get; set; }
        public Nullable<long> TimeToTicks { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public Nullable<int> Quantity { get; set; }

        /// <summary>
        /// Nullable&lt;bool&gt;, so null, true and false are three separate states.
        /// </summary>
        public Nullable<bool> IsOrderProcessed { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }

        #endregion Properties
    }
}
