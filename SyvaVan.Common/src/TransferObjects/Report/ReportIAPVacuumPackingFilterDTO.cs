/*
 * Holds the criteria for a vacuum packing report: a date range with time-of-day bounds, pack
 * codes, a lot number, a description with its match type, and lists of statuses and ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportIAPVacuumPackingFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// The tick values sit beside the TimeSpan bounds, and nothing here keeps them in step. For
        /// scale, TimeSpan.FromHours(1).Ticks is 36,000,000,000.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        // unique code for pack
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        #endregion
    }
}
