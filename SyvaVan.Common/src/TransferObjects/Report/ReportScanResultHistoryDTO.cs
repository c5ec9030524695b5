/*
 * One row of the scan result history report: when the record was created, the pack's codes and
 * introduction date, what was scanned and the scan's lot, type, process area and result, the pack
 * status and lot at scan time, an optional message, and who scanned it where. Several enum values
 * travel with a description string; those strings are set separately, while ResultDescr is derived
 * from Result.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportScanResultHistoryDTO
    //  Desc:   Scan results report transfer object.
    // ##############################################################
    public sealed class ReportScanResultHistoryDTO : TransferObject
    {

        #region "Properties"

        public DateTime CreationDate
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
        public DateTime? PackIntroducedDate
        {
            get;
            set;
        }
        public string ScannedCode
        {
            get;
            set;
        }
        public int? ScanLot
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable enum with a text field beside it; the text is not computed from the enum.
        /// </summary>
        public ScanValueTypeEnum? ScanType
        {
            get;
            set;
        }
        public string ScanTypeDescription
        {
            get;
            set;
        }
        public ScanProcessAreaEnum ScanProcessArea
        {
            get;
            set;
        }
        public string ScanProcessAreaDescription
        {
            get;
            set;
        }
        public ScanStatusEnum Result
        {
            get;
            set;
        }
        public TrackedEntityStatusEnum? StatusWhenScanned
        {
            get;
            set;
        }
        public string StatusWhenScannedDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable like ScanLot, so a missing lot is null rather than 0.
        /// </summary>
        public int? LotWhenScanned
        {
            get;
            set;
        }
        public string Message
        {
            get;
            set;
        }
        public bool HasMessage
        {
            get
            {
                // Only null and empty count as no message; a message of spaces still makes this
                // true.
                return string.IsNullOrEmpty(this.Message) == false;
            }
        }

        public string OperatorName
        {
            get;
            set;
        }
        public string LoginName
        {
            get;
            set;
        }
        public string WorkstationName
        {
            get;
            set;
        }
        public string SiteLocationName
        {
            get;
            set;
        }
        public string ResultDescr
        {
            get
            {
                // Gives the enum member name of Result, unlike the other description fields, which
                // are assigned text.
                return this.Result.ToString();
            }
        }

        #endregion "Properties"
    }
}
