using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Despatched Items Report page.
    /// </summary>
    public sealed class ReportDespatchIssueFilterDTO : ReportFilterTransferObject
    {
        #region Date/Time Filters

        /// <summary>
        /// Do not return records before the specified date
        /// </summary>
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// Do not return records after the specified date
        /// </summary>
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Do not return records before the specified time
        /// </summary>
        public TimeSpan? TimeFrom { get; set; }

        /// <summary>
        /// Do not return records after the specified time
        /// </summary>
        public TimeSpan? TimeTo { get; set; }

        /// <summary>
        /// Tick form of TimeFrom. It is a separate property with no link to TimeFrom, so changing
        /// one does not update the other. For example, 06:00 is 216,000,000,000 ticks.
        /// </summary>
        public long? TimeFromTicks { get; set; }

        /// <summary>
        /// Tick form of TimeTo. It is not derived from TimeTo, so both must be assigned together.
        /// </summary>
        public long? TimeToTicks { get; set; }

        /// <summary>
        /// Return records with times inclusive of the Date From and Date To
        /// </summary>
        public bool IsTimeLinkedToDate { get; set; }

        /// <summary>
        /// Return records with times not inclusive of the Date From and Date To
        /// </summary>
        public bool IsTimeIndependentFromDate { get; set; }

        #endregion Date/Time Filters

        #region String Filters

        /// <summary>
        /// Return records with specified unique code
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// Return records with specified User Code
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// Return records with specified GIAI
        /// </summary>
        public string GIAI { get; set; }

        /// <summary>
        /// Return records with specified lot number
        /// </summary>
        public int? LotNumber { get; set; }

        /// <summary>
        /// True to return items that are marked as Trackable
        /// </summary>
        public bool? IsTrackable { get; set; }

        /// <summary>
        /// The string to match in items description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The way to compare the description
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        /// <summary>
        /// Returns records that have the attribute specified
        /// </summary>
        public bool? IsCredit {get; set;}

        /// <summary>
        /// The invoice reference of the despatch without padding included in the string
        /// </summary>
        public string InvoiceRef { get; set; }

        /// <summary>
        /// The invoice reference of the despatch with padding included in the string
        /// </summary>
        public string InvoiceRefPadded { get; set; }

        #endregion String Filters

        #region List Filters

        /// <summary>
        /// Return records with specified transfer point/wards
        /// </summary>
        public List<Guid> TransferPointIds { get; set; }

        /// <summary>
        /// Return records with specified speciality
        /// </summary>
        public List<Guid> SpecialityIds { get; set; }

        /// <summary>
        /// Return records with specified budget holder
        /// </summary>
        public List<Guid> BudgetHolderIds { get; set; }

        /// <summary>
        /// Return records with specified cost centre
        /// </summary>
        public List<Guid> CostCentreIds { get; set; }

        /// <summary>
        /// Return records with specified level 1
        /// </summary>
        public List<Guid> Level1Ids { get; set; }

        /// <summary>
        /// Return records with specified level 2
        /// </summary>
        public List<Guid> Level2Ids { get; set; }

        /// <summary>
        /// Return records with specified processing site of its pack items
        /// </summary>
        public List<Guid> ProcessingSiteIds { get; set; }

        /// <summary>
        /// Return records with specified operator
        /// </summary>
        public List<Guid> OperatorIds { get; set; }

        /// <summary>
        /// Return records with specified item type
        /// </summary>
        public List<Guid> ItemTypeIds { get; set; }

        /// <summary>
        /// Packs with this category
        /// </summary>
        public List<Guid> PackCategoryIds { get; set; }

        /// <summary>
        /// Returns items that have the speciifed despatch priority
        /// </summary>
        public List<PackPriorityEnum> DespatchPriorityEnums {get; set;}

        /// <summary>
        /// Returns Items that have the specified item size
        /// </summary>
        public List<Guid> ItemSizeIds { get; set; }

        #endregion List Filters

        #region Summary Filters

        /// <summary>
        /// Which lookup the summary results are grouped by. It is an enum, so it always holds a
        /// value; when not set, it holds the enum's default member.
        /// </summary>
        public ReportFilterLookupsEnum SummaryGroup { get; set; }
        /// <summary>
        /// Which lookup the summary counts against. Like SummaryGroup, it falls back to the enum's
        /// default member when not set.
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount { get; set; }
        /// <summary>
        /// When true, the summary is also split by transfer point.
        /// </summary>
        public bool GroupByTransferPoint { get; set; }
        /// <summary>
        /// Limits the summary to this many results. Null means no value was given.
        /// </summary>
        public int? DisplayTopNumOfResults { get; set; }

        #endregion Summary Filters
    }
}
