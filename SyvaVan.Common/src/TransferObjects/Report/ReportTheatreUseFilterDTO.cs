/*
 * Holds the theatre use report criteria: a date range with time bounds, pack codes and a
 * description match, sites, theatres, transfer points, specialities, statuses and a theatre-used
 * date range.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreUseFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        // unique code for pack
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        public List<Guid> ProcessingSiteIds { get; set; }
        /// <summary>
        /// The theatre-used range holds dates only, with no time-of-day or tick bounds like the
        /// first range.
        /// </summary>
        public DateTime? TheatreUsedDateFrom { get; set; }
        public DateTime? TheatreUsedDateTo { get; set; }

        // SD2-6022 added a filter to only show pack returned but not used in theatre
        public bool OnlyShowPacksNotUsedInTheatre { get; set; }
        /// <summary>
        /// Like every list in this class, StatusList is null until assigned.
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        #endregion
    }
}
