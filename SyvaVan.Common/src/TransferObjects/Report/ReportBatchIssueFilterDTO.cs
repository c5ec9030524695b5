/*
 * Carries the batch issue report's criteria: date, time and expiry bounds, batch, quantity and
 * code values, a description with its match type, and site and operator id lists. Unset nullables
 * and lists stay null.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportBatchIssueFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        public Nullable<DateTime> DateFrom { get; set; }
        public Nullable<DateTime> DateTo { get; set; }
        public Nullable<TimeSpan> TimeFrom { get; set; }
        public Nullable<TimeSpan> TimeTo { get; set; }
        /// <summary>
        /// These are independent of TimeFrom and TimeTo, so setting one leaves the other null.
        /// TimeSpan ticks are 100 ns, so 08:30 would be 306,000,000,000.
        /// </summary>
        public Nullable<long> TimeFromTicks { get; set; }
        public Nullable<long> TimeToTicks { get; set; }

        public string BatchNumber { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<DateTime> ExpiryDateFrom { get; set; }
        public Nullable<DateTime> ExpiryDateTo { get; set; }
        public string UniqueCode { get; set; }

        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }

        #endregion Properties
    }
}
