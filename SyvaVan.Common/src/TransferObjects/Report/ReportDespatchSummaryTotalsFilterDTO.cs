/*
 * Holds the criteria for the despatch summary totals report: an optional date range, three lists
 * of identifiers and two switches for splitting totals by transfer point and by pack type.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportDespatchSummaryTotalsFilterDTO
    // ##############################################################
    public sealed class ReportDespatchSummaryTotalsFilterDTO : ReportFilterTransferObject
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
        /// Nullable bounds; nothing here checks that DateTo is not earlier than DateFrom.
        /// </summary>
        public DateTime? DateTo
        {
            get;
            set;
        }
        /// <summary>
        /// Null unless assigned, since there is no constructor to create the lists.
        /// </summary>
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }
        public List<Guid> TransferPointIds
        {
            get;
            set;
        }
        public List<Guid> PackTypeIds
        {
            get;
            set;
        }
        /// <summary>
        /// Both switches default to false when never set.
        /// </summary>
        public bool ShowSeparateTransferPoints
        {
            get;
            set;
        }
        public bool ShowSeparatePackTypes
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
