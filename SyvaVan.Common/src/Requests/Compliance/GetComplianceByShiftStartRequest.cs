using System;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Finds the compliance shift of a site that starts on the given day and time; used to keep
    /// shift starts unique.
    /// </summary>
    public sealed class GetComplianceByShiftStartRequest : CustomRequest
    {
        public DayOfWeek StartDay { get; set; }

        public TimeSpan StartTime { get; set; }

        public Guid SiteLocationId { get; set; }
    }
}
