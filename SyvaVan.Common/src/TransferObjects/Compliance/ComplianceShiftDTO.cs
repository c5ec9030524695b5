using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    /// <summary>
    /// Defines class ComplianceShiftDTO
    /// </summary>
    /// <remarks>
    /// Class ComplianceShiftDTO.cs contains IsSuspended, StartDay, StartTime, EndDay, EndTime type
    /// and (ComplianceShiftDTO)
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public abstract class ComplianceShiftDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is suspended.
        /// </summary>
        /// <value><c>true</c> if this instance is suspended; otherwise, <c>false</c>.</value>
        public bool IsSuspended { get; set; }

        /// <summary>
        /// Gets or sets the start day.
        /// </summary>
        /// <value>The start day.</value>
        public DayOfWeek? StartDay { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public TimeSpan? StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end day.
        /// </summary>
        /// <value>The end day.</value>
        public DayOfWeek? EndDay { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public TimeSpan? EndTime { get; set; }
    }
}
