/*
 * Criteria for the item action history report: date and time bounds, pack and stock identifiers,
 * three text filters each with a ReportFilterTypeEnum match type, tri-state flags, a concession
 * status, id lists for points, sites and operators, and enum lists of action and repair service
 * types.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportItemActionHistoryFilterDTO : ReportFilterTransferObject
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
        public Nullable<int> LotNumber { get; set; }
        /// <summary>
        /// Nullable&lt;bool&gt; gives three states: null, true or false. IsItemReturned works the
        /// same way.
        /// </summary>
        public Nullable<bool> IsPackActive { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockGIAI { get; set; }
        public string StockDescription { get; set; }
        public ReportFilterTypeEnum StockDescriptionFilterType { get; set; }
        public string StockUserCode { get; set; }
        public Nullable<bool> IsItemReturned { get; set; }
        public string Reason { get; set; }
        public ReportFilterTypeEnum ReasonFilterType { get; set; }
        public Nullable<ConcessionStatusEnum> ConcessionStatus { get; set; }
        /// <summary>
        /// Held as a string, not a bool, unlike the other flags in this class.
        /// </summary>
        public string ShowPendingRecords { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> SentOperatorIds { get; set; }
        public List<Guid> ReturnOperatorIds { get; set; }
        public List<Guid> RepairServiceLocationIds { get; set; }
        /// <summary>
        /// This list holds RepairServiceTypeEnum values, while TypeEnums below holds
        /// ItemActionTypeEnum values.
        /// </summary>
        public List<RepairServiceTypeEnum> ActionTypeEnums { get; set; }
        public List<ItemActionTypeEnum> TypeEnums { get; set; }

        #endregion Properties
    }
}
