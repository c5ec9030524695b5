using System;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Puts a suspended compliance shift back in force.
    /// </summary>
    public sealed class ComplianceReinstateShiftRequest : CustomRequest
    {
        public Guid EntityId { get; set; }
    }
}
