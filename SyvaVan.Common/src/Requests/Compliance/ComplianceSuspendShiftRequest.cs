using System;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Suspends a compliance shift.
    /// </summary>
    public sealed class ComplianceSuspendShiftRequest : CustomRequest
    {
        public Guid EntityId { get; set; }
    }
}
