/*
 * Holds the theatre implant report criteria: creation and sign-off date ranges with time bounds, a
 * patient reference, pack and stock codes and descriptions, a batch number, and theatre and
 * operator selections.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreImplantFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public TimeSpan? CreateTimeFrom { get; set; }
        public TimeSpan? CreateTimeTo { get; set; }
        /// <summary>
        /// As in the sign-off range below, the tick values sit beside the TimeSpan bounds without
        /// being derived from them. For scale, TimeSpan.FromMinutes(30).Ticks is 18,000,000,000.
        /// </summary>
        public long? CreateTimeFromTicks { get; set; }
        public long? CreateTimeToTicks { get; set; }

        public DateTime? SignOffDateFrom { get; set; }
        public DateTime? SignOffDateTo { get; set; }
        public TimeSpan? SignOffTimeFrom { get; set; }
        public TimeSpan? SignOffTimeTo { get; set; }
        public long? SignOffTimeFromTicks { get; set; }
        public long? SignOffTimeToTicks { get; set; }
        public string PatientRef { get; set; }

        public string PackCode { get; set; }
        public string PackDescription { get; set; }
        public ReportFilterTypeEnum PackDescriptionFilterType { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }

        public string StockCode { get; set; }
        public string StockDescription { get; set; }
        public ReportFilterTypeEnum StockDescriptionFilterType { get; set; }
        public string StockUserCode { get; set; }
        public string StockGIAI { get; set; }

        public string BatchNumber { get; set; }

        public List<Guid> TheatreGroupIds { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> OperatorIds { get; set; }

        /// <summary>
        /// Operators can be given both as ids in OperatorIds and as names here. The two lists are
        /// separate, and every list in this class is null until assigned.
        /// </summary>
        public List<string> TheatreOperatorNames { get; set; }
        #endregion
    }
}
