using System;
namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Request to get a cycle details.
    /// </summary>
    public sealed class GetExternalCycleDetailRequest : CustomRequest
    {
        /// <summary>
        /// Id for a Machine 
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// Cycle Number. 
        /// </summary>
        public long CycleNumber { get; set; }

        /// <summary>
        /// HESSDA Cycle Id
        /// </summary>
        public Guid? HESSDACycleId { get; set; }

        /// <summary>
        /// External Cycle Id
        /// </summary>
        public Guid? ExternalCycleId { get; set; }
    }

}
