using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the machine cycle detail
    /// </summary>
    public sealed class GetMachineCycleDetailRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The cycle no
        /// </summary>
        public int CycleNo { get; set; }

        /// <summary>
        /// The machine id
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// The machine type
        /// </summary>
        public TrackedEntityTypeEnum MachineType { get; set; }

        #endregion Properties
    }
}
