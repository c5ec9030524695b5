using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Scheduled task with its active flag, name, description, last connection date and
    /// HangfireEnabled flag.
    /// </summary>
    public class ScheduledTaskDTO : TransferObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the name of the task.
        /// </summary>
        /// <value>
        /// The name of the task.
        /// </value>
        public ScheduledTaskEnum TaskName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the last connection date.
        /// </summary>
        /// <value>
        /// The last connection date.
        /// </value>
        public DateTime? LastConnectionDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ScheduledTaskDTO"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool HangfireEnabled { get; set; }
    }

    public class ScheduledTaskFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Inactive tasks are returned only when IncludeInactive is set.
        /// </summary>
        public bool IncludeInactive { get; set; }
    }

}
