/*
 * Carries a job status update: comments, the status date as text, an optional skip reason Id and
 * who requested the skip.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ScheduledJobStatusDTO : TransferObject
    {
        public string Comments { get; set; }
        public string JobStatusDate { get; set; }
        public Guid? SkipReasonId { get; set; }
        public string SkipRequestedBy { get; set; }
    }
}
