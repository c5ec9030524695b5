/*
 * Carries one row of the SLA compliance report: pack codes and lot number, start and end dates,
 * the start and end trigger points, a compliance flag and priority details. Durations and trigger
 * points each come as a raw value plus a display string.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportSLAComplianceDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public Int32 LotNumber { get; set; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// SLADuration and NonSLADuration are ints with separate display strings, and this class
        /// does not derive one from the other.
        /// </summary>
        public int SLADuration { get; set; }
        public string SLADurationDisplay { get; set; }

        public int NonSLADuration { get; set; }
        public string NonSLADurationDisplay { get; set; }

        public bool IsCompliant { get; set; }
        public string PriorityIndicator { get; set; }
        public DateTime? PriorityDate { get; set; }

        public SLATriggerPointEnum StartPoint { get; set; }
        public string StartPointDesc { get; set; }

        public SLATriggerPointEnum EndPoint { get; set; } 
        public string EndPointDesc { get; set; } 
    }
}
