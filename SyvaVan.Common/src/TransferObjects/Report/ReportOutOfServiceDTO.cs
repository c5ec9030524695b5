/*
 * Describes one out-of-service period of a tracked entity: when and why it went out and came back,
 * who did each, its type, name, cycle and duration.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a DTO that contains out of service information for report.
    /// </summary>
    public sealed class ReportOutOfServiceDTO : TransferObject
    {
        #region Properties        
        public DateTime OutDate { get; set; }
        public string OutReason { get; set; }
        public string OutOperatorName { get; set; }
        /// <summary>
        /// ReturnDate is nullable, so a record can be held without a return date.
        /// </summary>
        public DateTime? ReturnDate { get; set; }
        public string ReturnReason { get; set; }
        public string ReturnOperatorName { get; set; }
        public TrackedEntityTypeEnum Type { get; set; }
        public string TypeName { get; set; }
        public string Name { get; set; }
        public int? Cycle { get; set; }
        /// <summary>
        /// Duration is kept three ways, as hours, minutes and a string, and nothing here computes
        /// one from another.
        /// </summary>
        public int DurationHours { get; set; }
        public int DurationMinutes { get; set; }
        public string Duration { get; set; }
        #endregion
    }
}
