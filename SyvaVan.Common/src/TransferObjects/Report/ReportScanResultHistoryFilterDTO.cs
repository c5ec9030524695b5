/*
 * Holds the criteria for the scan result history report: date and time bounds, pack code and
 * description matches, an autoclaving-record flag, and lists of scan process areas, scan results
 * and processing sites. It creates its list properties up front in the constructor.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportScanResultHistoryFilterDTO
    // ##############################################################
    public sealed class ReportScanResultHistoryFilterDTO : ReportFilterTransferObject
    {
        #region "Constructors"

        /// <summary>
        /// Sets all three list properties to empty lists, so a new filter starts with no null
        /// lists; a setter can still replace one with null later.
        /// </summary>
        public ReportScanResultHistoryFilterDTO()
        {
            ProcessingSiteIds = new List<Guid>();
            ScanProcessAreaList = new List<ScanProcessAreaEnum>();
            ScanResultList = new List<ScanStatusEnum>();
        }
        #endregion "Constructors"

        #region "Properties"

        /// <summary>
        /// Nullable, and not compared with DateTo here.
        /// </summary>
        public DateTime? DateFrom
        {
            get;
            set;
        }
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
        /// Not derived from TimeFrom; 06:00 as a TimeSpan is 216,000,000,000 ticks.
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
        /// <summary>
        /// Plain bool, false unless set.
        /// </summary>
        public bool NoRecordOfAutoclavingOnly
        {
            get;
            set;
        }
        public List<ScanProcessAreaEnum> ScanProcessAreaList
        {
            get;
            set;
        }
        public List<ScanStatusEnum> ScanResultList
        {
            get;
            set;
        }
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
