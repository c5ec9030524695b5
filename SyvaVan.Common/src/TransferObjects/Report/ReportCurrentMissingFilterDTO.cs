/*
 * Holds the criteria for the current missing items report: date and time bounds, pack codes, an
 * optional concession status, three text filters each paired with a ReportFilterTypeEnum match
 * type, and id lists for transfer points, specialities, owner sites and processing sites.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportCurrentMissingFilterDTO : ReportFilterTransferObject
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
        /// <summary>
        /// A plain bool, so unlike the nullable filters it cannot be left unset, and a new instance
        /// carries false.
        /// </summary>
        public bool IncludeInactivePack { get; set; }
        /// <summary>
        /// Nullable here, whereas each ReportCurrentMissingItemsDTO row holds a non-nullable
        /// ConcessionStatusEnum.
        /// </summary>
        public Nullable<ConcessionStatusEnum> ConcessionStatus { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string StockDescription { get; set; }
        public ReportFilterTypeEnum StockDescriptionFilterType { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }

        public string Reason { get; set; }
        public ReportFilterTypeEnum ReasonFilterType { get; set; }

        #endregion Properties
    }
}
