/*
 * Holds the criteria a caller sets for the despatch issue view report: date and time bounds, text
 * matches on pack codes and description, invoice fields, lists of identifiers to include, and
 * summary grouping options. It only stores values; nothing here checks ranges, fills defaults or
 * keeps related fields consistent, so whatever reads it has to cope with nulls. Every list
 * property starts as null because the class has no constructor that creates them.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportDespatchIssueViewFilterDTO
    //  Desc: 	Report filter criteria for the Despatch Issue View report
    // ##############################################################
    public sealed class ReportDespatchIssueViewFilterDTO : ReportFilterTransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime? DateFrom
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, so an unset bound is null rather than a default date; nothing here compares
        /// DateTo with DateFrom.
        /// </summary>
        public DateTime? DateTo
        {
            get;
            set;
        }
        public TimeSpan? TimeFrom
        {
            get;
            set;
        }
        public TimeSpan? TimeTo
        {
            get;
            set;
        }
        /// <summary>
        /// A separate number from TimeFrom that the class never derives; for reference, a TimeSpan
        /// of 08:30 has Ticks 306,000,000,000 at 100 nanoseconds per tick.
        /// </summary>
        public long? TimeFromTicks
        {
            get;
            set;
        }
        public long? TimeToTicks
        {
            get;
            set;
        }
        /// <summary>
        /// This flag and IsTimeIndependentFromDate are independent booleans, so nothing here stops
        /// both being true or both false.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get;
            set;
        }
        public bool IsTimeIndependentFromDate
        {
            get;
            set;
        }

        public string UniqueCode
        {
            get;
            set;
        }
        public string UserCode
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        public int? LotNumber
        {
            get;
            set;
        }
        public bool? IsTrackable
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// A non-nullable enum, so when never set it holds the enum's zero value.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }
        public bool? IsCredit
        {
            get;
            set;
        }
        public string InvoiceRef
        {
            get;
            set;
        }
        /// <summary>
        /// Stored separately from InvoiceRef; the class does not pad, trim or compare the two.
        /// </summary>
        public string InvoiceRefPadded
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned; an assigned empty list is a different value from null.
        /// </summary>
        public List<Guid> TransferPointIds
        {
            get;
            set;
        }
        public List<Guid> SpecialityIds
        {
            get;
            set;
        }
        public List<Guid> BudgetHolderIds
        {
            get;
            set;
        }
        public List<Guid> CostCentreIds
        {
            get;
            set;
        }
        public List<Guid> Level1Ids
        {
            get;
            set;
        }
        public List<Guid> Level2Ids
        {
            get;
            set;
        }
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }
        public List<Guid> OperatorIds
        {
            get;
            set;
        }
        public List<Guid> ItemTypeIds
        {
            get;
            set;
        }
        public List<Guid> PackCategoryIds
        {
            get;
            set;
        }
        public List<PackPriorityEnum> DespatchPriorityEnums
        {
            get;
            set;
        }
        public List<Guid> ItemSizeIds
        {
            get;
            set;
        }
        public ReportFilterLookupsEnum SummaryGroup
        {
            get;
            set;
        }
        public ReportFilterLookupsEnum SummaryCount
        {
            get;
            set;
        }
        public bool GroupByTransferPoint
        {
            get;
            set;
        }
        /// <summary>
        /// No range check: zero or negative numbers are kept as given, and null is a distinct
        /// state.
        /// </summary>
        public int? DisplayTopNumOfResults
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
