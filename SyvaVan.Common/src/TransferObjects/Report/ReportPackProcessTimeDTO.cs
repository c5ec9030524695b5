/*
 * One row of the pack process time report: pack identity, lot, type and default transfer point,
 * start and end times, a duration as a TimeSpan and as text, and whether it fell within target.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportPackProcessTimeDTO
    //  Desc:   Pack Process Time report transfer object.
    // ##############################################################
    public sealed class ReportPackProcessTimeDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime Date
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
        public string Description
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        /// <summary>
        /// Non-nullable, so it defaults to 0.
        /// </summary>
        public int Lot
        {
            get;
            set;
        }
        public string PackType
        {
            get;
            set;
        }
        public string DefaultTransferPoint
        {
            get;
            set;
        }
        public DateTime StartTime
        {
            get;
            set;
        }
        public DateTime EndTime
        {
            get;
            set;
        }
        /// <summary>
        /// Set directly, not computed from EndTime minus StartTime, so it can differ from that
        /// difference.
        /// </summary>
        public TimeSpan Duration
        {
            get;
            set;
        }
        /// <summary>
        /// Independent of Duration; the class does no formatting.
        /// </summary>
        public string DurationText
        {
            get;
            set;
        }
        /// <summary>
        /// Plain bool supplied by whoever builds the row; an unset row reads false.
        /// </summary>
        public bool WithinTarget
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
