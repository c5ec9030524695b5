/*
 * Extends the pack detail report row with an IAP packing step: who started it and when, a packing
 * reference and comment, its duration as text and in seconds, and a pass flag.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportIAPTyphoonPackingDTO
    // ##############################################################
    public sealed class ReportIAPTyphoonPackingDTO : ReportPackDetailDTO
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public string StartOperatorName
        {
            get;
            set;
        }
        public DateTime StartDate
        {
            get;
            set;
        }
        public string PackingReference
        {
            get;
            set;
        }
        public string Comment
        {
            get;
            set;
        }
        /// <summary>
        /// DurationText and DurationSeconds are set independently; the class does not format one
        /// from the other.
        /// </summary>
        public string DurationText
        {
            get;
            set;
        }
        public long DurationSeconds
        {
            get;
            set;
        }
        /// <summary>
        /// A plain bool, so an unset row reads as false.
        /// </summary>
        public bool IsPass
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
