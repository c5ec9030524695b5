using System;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Finds the compliance shift of a site that ends on the given day and time; used to keep shift
    /// ends unique.
    /// </summary>
    public sealed class GetComplianceByShiftEndRequest : CustomRequest
    {
        public DayOfWeek EndDay { get; set; }

        public TimeSpan EndTime { get; set; }

        public Guid SiteLocationId { get; set; }
    }
}
