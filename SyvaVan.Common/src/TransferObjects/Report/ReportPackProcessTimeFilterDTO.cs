/*
 * Holds the criteria for the pack process time report: a start process and an end process, each
 * with its own date and time bounds, then pack code and description matches, a target in whole
 * hours, owner site and transfer point lists and a parent-record flag. Values are stored as given
 * with no checks.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPackProcessTimeFilterDTO
    // ##############################################################
    public sealed class ReportPackProcessTimeFilterDTO : ReportFilterTransferObject
    {
        #region "Properties"

        //  Date And Time
        public PackProcessAreaEnum StartProcess
        {
            // StartProcess and EndProcess are non-nullable enums, so unset ones take the enum's
            // zero value; nothing here stops them being equal.
            get;
            set;
        }
        public DateTime? StartDateFrom
        {
            get;
            set;
        }
        public DateTime? StartDateTo
        {
            get;
            set;
        }
        public TimeSpan? StartTimeFrom
        {
            get;
            set;
        }
        public TimeSpan? StartTimeTo
        {
            get;
            set;
        }
        /// <summary>
        /// Separate from StartTimeFrom and never derived from it; the same holds for each ticks
        /// field here. One hour as a TimeSpan is 36,000,000,000 ticks.
        /// </summary>
        public long? StartTimeFromTicks
        {
            get;
            set;
        }
        public long? StartTimeToTicks
        {
            get;
            set;
        }

        public PackProcessAreaEnum EndProcess
        {
            get;
            set;
        }
        public DateTime? EndDateFrom
        {
            get;
            set;
        }
        public DateTime? EndDateTo
        {
            get;
            set;
        }
        public TimeSpan? EndTimeFrom
        {
            get;
            set;
        }
        public TimeSpan? EndTimeTo
        {
            get;
            set;
        }
        public long? EndTimeFromTicks
        {
            get;
            set;
        }
        public long? EndTimeToTicks
        {
            get;
            set;
        }

        // Tracked entity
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
        public string Description
        {
            get;
            set;
        }
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }
        /// <summary>
        /// Whole hours only and not nullable, so an unset target is 0 and a target such as 90
        /// minutes cannot be expressed.
        /// </summary>
        public int TargetTimeHours
        {
            get;
            set;
        }

        // Pack locations
        public List<Guid> OwnerSiteIds
        {
            // Null until assigned; there is no constructor to create the lists.
            get;
            set;
        }
        public List<Guid> TransferPointIds
        {
            get;
            set;
        }
        public bool IsStartProcessInParentRecord
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
