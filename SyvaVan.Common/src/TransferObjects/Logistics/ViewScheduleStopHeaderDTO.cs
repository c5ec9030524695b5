/*
 * One stop in the schedule view: its times, transfer point, job status, friendly names, a hide
 * flag, and any skip reason with the person who asked for it.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ViewScheduleStopHeaderDTO : TransferObject
    {
        public TimeSpan? Time { get; set; }

        public ForeignKeyItem TransferPoint { get; set; }

        public JobStatusEnum Status { get; set; }

        public TimeSpan? ExpectedStartTime { get; set; }

        public TimeSpan? ActualTime { get; set; }

        public TimeSpan? Eta { get; set; }

        public string StatusFriendlyName { get; set; }

        public string JobFriendlyName { get; set; }

        public bool HideInSchedule { get; set; }

        public string SkipReason { get; set; }

        public string SkipRequestedBy { get; set; }

        /// <summary>
        /// Returns null when SkipReason is null or empty; otherwise joins reason and requester, so
        /// "Road closed" and "Control" give "Road closed - Requested By Control", and a null
        /// requester leaves the text ending in "By ".
        /// </summary>
        public string SkipReasonMessage
        {
            get
            {
                if (string.IsNullOrEmpty(SkipReason))
                {
                    return null;
                }

                return $"{SkipReason} - Requested By {SkipRequestedBy}";
            }
        }
    }
}
