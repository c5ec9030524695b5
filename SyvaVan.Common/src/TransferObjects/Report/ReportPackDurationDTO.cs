/*
 * Carries one row of a pack duration report: returned and despatch dates, pack codes, a numeric
 * Duration beside a ready-made text form, priority, lock state and transfer point.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackDurationDTO : TransferObject
    {
        public DateTime ReturnedDate { get; set; }
        public DateTime DespatchDate { get; set; }
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public float Duration { get; set; }
        public string DurationText { get; set; }
        public string Priority { get; set; }
        public bool WasLocked { get; set; }
        public Guid TransferPointId { get; set; }
        public string TransferPointName { get; set; }
        public bool RecordedAtDespatch { get; set; }
        public string AvgTimeForUnlockedTransferPoint { get; set; }
        /// <summary>
        /// These two layout flags and AvgTimeForUnlockedTransferPoint travel on every row rather
        /// than on a separate header object.
        /// </summary>
        public bool GroupByTransferPoint { get; set; }
        public bool SeparatePagePerTransferPoint { get; set; }
    }
}
