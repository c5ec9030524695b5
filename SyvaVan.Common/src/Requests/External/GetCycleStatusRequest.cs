using System;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Gets the status of the cycle identified by CycleId.
    /// </summary>
    public sealed class GetCycleStatusRequest : CustomRequest
    {
        /// <summary>
        /// Id for the Cycle
        /// </summary>
        public Guid CycleId { get; set; }
    }
}
