/*
 * One row of the SLA report for a pack: its codes, lot and description, the start and end of the
 * measured span with the trigger point of each, SLA and non-SLA durations as numbers and display
 * text, a compliance flag, priority details and a list of process points. No value here is derived
 * from another.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportSLAProcessDTO
    //  Desc:   SLA report transfer object.
    // ##############################################################
    public sealed class ReportSLAProcessDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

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
        public int LotNumber
        {
            get;
            set;
        }
        public DateTime StartDate
        {
            get;
            set;
        }
        public DateTime EndDate
        {
            get;
            set;
        }
        /// <summary>
        /// SLADuration and its display text are set independently, as are NonSLADuration and its
        /// text; the unit of the int is not recorded here.
        /// </summary>
        public int SLADuration
        {
            get;
            set;
        }
        public string SLADurationDisplay
        {
            get;
            set;
        }
        public int NonSLADuration
        {
            get;
            set;
        }
        public string NonSLADurationDisplay
        {
            get;
            set;
        }
        public bool IsCompliant
        {
            get;
            set;
        }
        public string PriorityIndicator
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, unlike StartDate and EndDate, so it can be absent while the other dates are
        /// set.
        /// </summary>
        public DateTime? PriorityDate
        {
            get;
            set;
        }

        public SLATriggerPointEnum StartPoint
        {
            get;
            set;
        }
        public string StartPointDesc
        {
            get;
            set;
        }
        public SLATriggerPointEnum EndPoint
        {
            get;
            set;
        }
        public string EndPointDesc
        {
            get;
            set;
        }
        /// <summary>
        /// Each point's ProcessName turns its process enum into display text; the list is null
        /// until assigned.
        /// </summary>
        public List<ReportSLAProcessPointDTO> ProcessPointList
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
