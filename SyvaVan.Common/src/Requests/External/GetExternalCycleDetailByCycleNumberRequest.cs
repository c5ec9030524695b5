using System;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Request to get an external autoclave cycle details.
    /// </summary>
    public sealed class GetExternalCycleDetailByCycleNumberRequest : CustomRequest
    {
        /// <summary>
        /// Id for a Machine 
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// Cycle Number. 
        /// </summary>
        public long CycleNumber { get; set; }
    }
}
